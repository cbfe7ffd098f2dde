-- Sample data for the example and the tests: the main establishment, regimes, prestations,
-- booked meals from 2 to 5 March 2026 (on the 4th, only the unmapped regime Externe), the
-- settings row pointing at the web service stand-in started with example/dravelor-data.json,
-- and the mappings. Loading it again starts afresh.
TRUNCATE RESERVATION, PARAMETRES_GENERAUX, ETABLISSEMENT, REGIME, PRESTATION, APP_DRAVELOR_PARAM,
    APP_DRAVELOR_Service_MAPPING, APP_DRAVELOR_Meal_MAPPING RESTART IDENTITY;

INSERT INTO ETABLISSEMENT (ID, NUMERO) VALUES (1, '0750705J'), (2, '0330022M');
INSERT INTO PARAMETRES_GENERAUX (MAIN_ETABLISSEMENT) VALUES (1);
INSERT INTO REGIME (ID, DESIGNATION) VALUES (3, 'Interne'), (1, 'Externe'), (2, 'Demi-pensionnaire');
INSERT INTO PRESTATION (ID, DESIGNATION) VALUES (2, 'Diner'), (1, 'Dejeuner');

INSERT INTO RESERVATION (FOR_THIS_DAY, STATUT_ID, PRESTATION_ID, REGIME_ID, AMOUNT, TAKEN) VALUES
    ('2026-03-02', 1, 1, 2, 3.5, true), ('2026-03-02', 1, 1, 2, 3.5, true), ('2026-03-02', 1, 1, 2, 3.5, false),
    ('2026-03-02', 2, 1, 2, 3.5, true),
    ('2026-03-02', 1, 2, 3, 4.2, true), ('2026-03-02', 1, 2, 3, 4.2, true),
    ('2026-03-03', 1, 1, 2, 3.5, true), ('2026-03-03', 1, 1, 2, 3.5, true),
    ('2026-03-03', 1, 1, 3, 4.2, false),
    ('2026-03-04', 1, 1, 1, 5, false),
    ('2026-03-05', 1, 1, 2, 3.5, true);

INSERT INTO APP_DRAVELOR_PARAM (ROOT_ENDPOINT, API_TOKEN, PATH_SITE, PATH_SERVICE_TYPES, PATH_MEAL_TYPES,
    PATH_SERVICE_LOGS, HEADER_USER_AGENT, PATH_SERVICES)
VALUES ('http://127.0.0.1:5080', 'sample-token', 'sites', 'service-types/', 'meal-types/',
    'service-logs', 'Pelmeno', 'services/');

-- Demi-pensionnaire and Interne to the Demi-pension and Internat service types; Dejeuner and
-- Diner to their meal types. Externe stays unmapped.
INSERT INTO APP_DRAVELOR_Service_MAPPING (RegimeId_Pelmeno, ServiceType_Id) VALUES (2, 101), (3, 102);
INSERT INTO APP_DRAVELOR_Meal_MAPPING (PrestationId_Pelmeno, MealType_Id) VALUES (1, 201), (2, 202);

-- The connector's own tables: its settings row and its two mapping tables.
CREATE TABLE IF NOT EXISTS APP_DRAVELOR_PARAM (
    ROOT_ENDPOINT varchar,
    API_TOKEN varchar,
    PATH_SITE varchar,
    PATH_SERVICE_TYPES varchar,
    PATH_MEAL_TYPES varchar,
    PATH_SERVICE_LOGS varchar,
    HEADER_USER_AGENT varchar,
    PATH_SERVICES varchar
);

-- A Pelmeno regime linked to a Dravelor service type.
CREATE TABLE IF NOT EXISTS APP_DRAVELOR_Service_MAPPING (
    RegimeId_Pelmeno integer NOT NULL,
    ServiceType_Id integer NOT NULL
);

-- A Pelmeno prestation linked to a Dravelor meal type.
CREATE TABLE IF NOT EXISTS APP_DRAVELOR_Meal_MAPPING (
    PrestationId_Pelmeno integer NOT NULL,
    MealType_Id integer NOT NULL
);

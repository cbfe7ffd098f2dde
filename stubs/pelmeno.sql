-- Stand-in for the host program's (Pelmeno's) database: only the tables and the extraction
-- function that the connector reads, in their plainest form.
CREATE TABLE IF NOT EXISTS ETABLISSEMENT (
    ID integer PRIMARY KEY,
    NUMERO varchar NOT NULL
);

CREATE TABLE IF NOT EXISTS PARAMETRES_GENERAUX (
    MAIN_ETABLISSEMENT integer REFERENCES ETABLISSEMENT (ID)
);

CREATE TABLE IF NOT EXISTS REGIME (
    ID integer PRIMARY KEY,
    DESIGNATION varchar NOT NULL
);

CREATE TABLE IF NOT EXISTS PRESTATION (
    ID integer PRIMARY KEY,
    DESIGNATION varchar NOT NULL
);

-- One row per meal booked: its day, status, prestation, regime, price, and whether it was taken.
CREATE TABLE IF NOT EXISTS RESERVATION (
    ID serial PRIMARY KEY,
    FOR_THIS_DAY date NOT NULL,
    STATUT_ID integer NOT NULL,
    PRESTATION_ID integer NOT NULL REFERENCES PRESTATION (ID),
    REGIME_ID integer NOT NULL REFERENCES REGIME (ID),
    AMOUNT real NOT NULL,
    TAKEN boolean NOT NULL DEFAULT false
);

-- The meals booked and taken for the range days starting at day, one row per day, status,
-- prestation, regime and price.
CREATE OR REPLACE FUNCTION APP_DRAVELOR_EXTRACT(day date, range numeric)
RETURNS TABLE (FOR_THIS_DAY timestamp, SITE varchar, STATUT_ID integer, PRESTATION_ID integer,
               REGIME_ID integer, AMOUNT real, NB_PASSAGE integer, NB_RESERVATION integer)
LANGUAGE sql STABLE AS $$
    SELECT r.FOR_THIS_DAY::timestamp,
           (SELECT e.NUMERO FROM PARAMETRES_GENERAUX pg
                INNER JOIN ETABLISSEMENT e ON e.ID = pg.MAIN_ETABLISSEMENT LIMIT 1),
           r.STATUT_ID, r.PRESTATION_ID, r.REGIME_ID, r.AMOUNT,
           count(*) FILTER (WHERE r.TAKEN)::integer,
           count(*)::integer
    FROM RESERVATION r
    WHERE r.FOR_THIS_DAY >= day AND r.FOR_THIS_DAY < day + range::integer
    GROUP BY r.FOR_THIS_DAY, r.STATUT_ID, r.PRESTATION_ID, r.REGIME_ID, r.AMOUNT
    ORDER BY r.FOR_THIS_DAY, r.PRESTATION_ID, r.REGIME_ID, r.STATUT_ID, r.AMOUNT;
$$;

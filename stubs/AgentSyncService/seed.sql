-- Stands in for the back office's data: one agent (1001, password "1234", route 11) with customers, catalogue, prices, promotions, survey, equipment, messages, history, settings.
-- Tables named like the device's have the device's own definitions (002_ORD/src/MobileLibrary/SfaDbCreator.cs) and are sent
-- to it, one block each in this column order; the SRV_ tables are the back office's own.

CREATE TABLE APP_PARAMETER ( ID_KEY int null, DS_KEY nvarchar(30), DS_VALUE nvarchar(120) null, MT_VALUE int null, DT_VALUE datetime null );
CREATE TABLE ACC_CUSTOMER_BALANCE ( ID_CUSTOMER int NOT NULL, MT_DEBIT numeric(10,2) null, MT_CREDIT numeric(10,2) null, MT_OVERDUED_AMOUNT numeric(10,2) null );
CREATE TABLE ACC_PAYMENT_TYPE ( ID_PAYMENT_TYPE smallint, DS_PAYMENT_TYPE nvarchar(30) null, FL_DUE smallint null );
CREATE TABLE ACC_TRANSACTION_HISTORY ( ID_CUSTOMER int not null, ID_TRANSACTION int null, DT_TRANSACTION datetime not null, ID_PAYMENT_TYPE smallint null, DS_DOC_NUMBER nvarchar(30) null, MT_DEBIT numeric(10,2) null, MT_CREDIT numeric(10,2) null, MT_UNCLOSED numeric(10,2) null, ID_TRANSACTION_TYPE smallint null, DT_DUE datetime null );
CREATE TABLE CUS_CHANNEL ( ID_CHANNEL int, DS_CHANNEL nvarchar(30) null );
CREATE TABLE CUS_COVERAGE ( ID_COVERAGE int not null, ID_PROMOTION int null, ID_MESSAGE int null, ID_FAVORITE int null, ID_SURVEY int null, ID_MAIN_CUSTOMER int null, ID_CUSTOMER int null, ID_CHANNEL1 int null, ID_CHANNEL2 int null, ID_CHANNEL3 int null, ID_CHANNEL4 int null, ID_DYNAMIC_VOLUME1 int null, ID_DYNAMIC_VOLUME2 int null, ID_DYNAMIC_VOLUME3 int null, ID_DYNAMIC_VOLUME4 int null, ID_DYNAMIC_VOLUME5 int null, ID_GROUP_CODE1 int null, ID_GROUP_CODE2 int null, ID_GROUP_CODE3 int null, ID_GROUP_CODE4 int null, ID_GROUP_CODE5 int null, ID_GROUP_CODE6 int null, ID_GROUP_CODE7 int null, ID_GROUP_CODE8 int null, ID_GROUP_CODE9 int null, MT_MULTI_SELECT1 int null, MT_MULTI_SELECT2 int null, MT_MULTI_SELECT3 int null, MT_MULTI_SELECT4 int null, MT_MULTI_SELECT5 int null, MT_MULTI_SELECT6 int null, MT_MULTI_SELECT7 int null, MT_MULTI_SELECT8 int null, MT_MULTI_SELECT9 int null, ID_CUSTOMER_TYPE int null, ID_DISCOUNT_TYPE int null, ID_CUSTOMER_LIST int null, FL_EXCLUDE smallint null, ID_PRODUCT_GROUP int null );
CREATE TABLE CUS_CUSTOMER ( ID_CUSTOMER int NOT NULL, DS_TITLE nvarchar(100) null, DS_SIGNBOARD nvarchar(100) null, ID_ENTITY int NULL, DS_TAX_OFFICE nvarchar(80) null, DS_TAX_NO nvarchar(15) null, DS_BARCODE nvarchar(20) null, DS_INDUSTRY_CODE1 nvarchar(10) null, DS_INDUSTRY_CODE2 nvarchar(10) null, DS_INDUSTRY_CODE3 nvarchar(10) null, DS_REGISTRY_NO1 nvarchar(16) null, DS_REGISTRY_NO2 nvarchar(15) null, FL_PAYMENT_TYPES nvarchar(5) null, MT_PAYMENT_DUE smallint null, ID_PASSIVE_REASON int null, ID_CHANNEL1 int null, ID_CHANNEL2 int null, ID_CHANNEL3 int null, ID_CHANNEL4 int null, ID_PRICE_LIST_TYPE int null, ID_DISCOUNT_TYPE smallint null, ID_RISK_ACTION smallint null, ID_RISK_TYPE smallint null, MT_RISK_LIMIT numeric(10,2) null, MT_MIN_ORDER_AMOUNT numeric(10,2) null, ID_ACCOUNT_TYPE smallint null, ID_MAIN_CUSTOMER int null, ID_GROUP_CODE1 int null, ID_GROUP_CODE2 int null, ID_GROUP_CODE3 int null, ID_GROUP_CODE4 int null, ID_GROUP_CODE5 int null, ID_GROUP_CODE6 int null, ID_GROUP_CODE7 int null, ID_GROUP_CODE8 int null, ID_GROUP_CODE9 int null, ID_DYNAMIC_VOLUME1 int null, ID_DYNAMIC_VOLUME2 int null, ID_DYNAMIC_VOLUME3 int null, ID_DYNAMIC_VOLUME4 int null, ID_DYNAMIC_VOLUME5 int null, MT_DYNAMIC_VOLUME1 numeric(10,2) null, MT_DYNAMIC_VOLUME2 numeric(10,2) null, MT_DYNAMIC_VOLUME3 numeric(10,2) null, MT_DYNAMIC_VOLUME4 numeric(10,2) null, MT_DYNAMIC_VOLUME5 numeric(10,2) null, MT_MULTI_SELECT1 int null, MT_MULTI_SELECT2 int null, MT_MULTI_SELECT3 int null, MT_MULTI_SELECT4 int null, MT_MULTI_SELECT5 int null, MT_MULTI_SELECT6 int null, MT_MULTI_SELECT7 int null, MT_MULTI_SELECT8 int null, MT_MULTI_SELECT9 int null, DS_PARAMETER nvarchar(20) null, DS_DAYS nvarchar(7) null, MT_FREQUENCY smallint null, MT_SEQ1 smallint null, MT_SEQ2 smallint null, MT_SEQ3 smallint null, MT_SEQ4 smallint null, MT_SEQ5 smallint null, MT_SEQ6 smallint null, MT_SEQ7 smallint null, DT_INITIAL datetime null, ID_CUSTOMER_ADDRESS int, DS_ADDRESS nvarchar(200) null, DS_ZIP_CODE nvarchar(6) null, DS_CITY nvarchar(50) null, DS_TOWN nvarchar(50) null, DS_REGION nvarchar(50) null, DS_TELEPHONE nvarchar(50) null, ID_DEALER int null, DS_PASSIVE_CODE nvarchar(5) null, DS_ANSWERED_SURVEY nvarchar(300) null, FL_POS_MANDATORY smallint null, DS_ADDRESS_DESCRIPTION nvarchar(200) null, MT_LATITUDE numeric(13,10) null, MT_LONGITUDE numeric(13,10) null, FL_GPS_APPROVED smallint null, FL_MEM_AUDIT_FOUND smallint null, ID_CUSTOMER_AGREEMENT int null, DS_AGREEMENT_NO nvarchar(10) null, DT_VALID_FROM datetime null, DT_VALID_TO datetime null );
CREATE TABLE CUS_NOSALES_REASON ( ID_NOSALES_REASON int, DS_NOSALES_REASON nvarchar(30) null );
CREATE TABLE HHT_CUSTOMER_VISIT_STATISTICS ( ID_CUSTOMER int NOT NULL, DT_VISIT datetime null, MT_VISIT_ORDER smallint null, DS_SALES nvarchar(2000) null, DS_STOCK_BALANCE nvarchar(4000) null );
CREATE TABLE HHT_MESSAGE ( ID_MESSAGE int NOT NULL, DS_MESSAGE nvarchar(255) null, ID_MESSAGE_TYPE smallint null );
CREATE TABLE MEM_AUDIT_PROBLEM ( ID_PROBLEM smallint NOT NULL, DS_PROBLEM nvarchar(40) null );
CREATE TABLE MEM_BUSINESS_CATEGORY ( ID_BUSINESS_CATEGORY smallint NOT NULL, DS_BUSINESS_CATEGORY nvarchar(40) null );
CREATE TABLE MEM_CUSTOMER_INVENTORY ( ID_ROUTE int NOT NULL, ID_CUSTOMER int NOT NULL, ID_MEM int NOT NULL, DS_BARCODE nvarchar(8) NOT NULL, DS_SERIAL nvarchar(20) NULL, ID_MODEL smallint NULL, ID_LOGO_TYPE smallint null );
CREATE TABLE MEM_INVENTORY ( ID_MODEL_CATEGORY smallint NOT NULL, ID_MODEL_TYPE smallint NOT NULL, ID_BUSINESS_CATEGORY smallint NOT NULL, MT_QUANTITY smallint null );
CREATE TABLE MEM_LOGO_TYPE ( ID_LOGO_TYPE smallint NOT NULL, DS_LOGO_TYPE nvarchar(100) null );
CREATE TABLE MEM_MODEL ( ID_MODEL smallint NOT NULL, DS_MODEL nvarchar(150) null );
CREATE TABLE MEM_MODEL_CATEGORY ( ID_MODEL_CATEGORY smallint NOT NULL, DS_MODEL_CATEGORY nvarchar(60) null, DS_MODEL_CLASS nvarchar(60) null );
CREATE TABLE MEM_MODEL_TYPE ( ID_MODEL_TYPE smallint NOT NULL, DS_MODEL_TYPE nvarchar(40) null );
CREATE TABLE MEM_SUPPLIER ( ID_SUPPLIER smallint NOT NULL, DS_SUPPLIER nvarchar(100) null );
CREATE TABLE MEM_WEAR_RATE ( ID_WEAR_RATE smallint NOT NULL, DS_WEAR_RATE nvarchar(100) null );
CREATE TABLE ORD_GROUP_CODE_TITLE ( DS_GROUP_CODE_TITLE1 nvarchar(30) null, DS_GROUP_CODE_TITLE2 nvarchar(30) null, DS_GROUP_CODE_TITLE3 nvarchar(30) null, DS_GROUP_CODE_TITLE4 nvarchar(30) null, DS_GROUP_CODE_TITLE5 nvarchar(30) null, DS_PARAMETER nvarchar(5) null );
CREATE TABLE ORD_GROUP_CODE_VALUE ( DS_TITLE nvarchar(30) null, ID_CODE_VALUE int null, DS_VALUE nvarchar(30) null, MT_ORDER smallint null );
CREATE TABLE PRD_FAVORITE_DETAIL ( ID_FAVORITE_DETAIL int NOT NULL, ID_FAVORITE int null, ID_PRODUCT int null, ID_PRODUCT_GROUP int null, MT_QUANTITY smallint null, ID_UNIT smallint null );
CREATE TABLE PRD_BRAND ( ID_BRAND int, ID_CATEGORY int null, DS_BRAND nvarchar(40) null );
CREATE TABLE PRD_CATEGORY ( ID_CATEGORY int, DS_CATEGORY nvarchar(40) null, MT_DOCUMENT_PRINT_ORDER smallint null );
CREATE TABLE PRD_CATEGORY_SUB_DETAIL ( ID_CATEGORY_SUB_DETAIL int, ID_CATEGORY_DETAIL int null, DS_CATEGORY_SUB_DETAIL nvarchar(40) null, ID_CATEGORY int null );
CREATE TABLE PRD_PRICE_LIST ( ID_PRICE_LIST_TYPE int NOT NULL, ID_PRODUCT int null, ID_UNIT smallint null, MT_PRICE numeric(15,6) null );
CREATE TABLE PRD_PRODUCT ( ID_PRODUCT int NOT NULL, DS_PRODUCT nvarchar(40) null, DS_PRODUCT_LONG nvarchar(60) null, DS_PRODUCT_NO nvarchar(20) null, ID_UNIT_SMALL smallint null, ID_UNIT_SALES smallint null, ID_UNIT_LOADING smallint null, MT_VAT_RATE numeric(5,2) null, ID_PRODUCT_TYPE smallint null, ID_BRAND int null, ID_BRAND_DETAIL int null, ID_CATEGORY int null, ID_CATEGORY_DETAIL int null, ID_CATEGORY_SUB_DETAIL int null, ID_GROUP_CODE1 int null, ID_GROUP_CODE2 int null, ID_GROUP_CODE3 int null, ID_DISCOUNT_GROUP int null, FL_ACTIVE smallint null, FL_REVERSE_STOCK smallint null, DS_PARAMETER nvarchar(5) null, MT_DIVISIBLE int null );
CREATE TABLE PRD_PRODUCT_GROUP ( ID_PRODUCT_GROUP int, DS_PRODUCT_GROUP nvarchar(100) null, ID_PRODUCT_GROUP_TYPE smallint null );
CREATE TABLE PRD_PRODUCT_GROUP_DETAIL ( ID_PRODUCT_GROUP int null, ID_PRODUCT int null, ID_BRAND int null, ID_BRAND_DETAIL int null, ID_CATEGORY int null, ID_CATEGORY_DETAIL int null, ID_CATEGORY_SUB_DETAIL int null, ID_GROUP_CODE1 int null, ID_GROUP_CODE2 int null, ID_GROUP_CODE3 int null, FL_EXCLUDE smallint null );
CREATE TABLE PRD_PRODUCT_UNIT ( ID_PRODUCT_UNIT int not null, ID_PRODUCT int null, ID_UNIT smallint null, DS_BARCODE nvarchar(13) null, FL_SMALL_UNIT smallint null, FL_SALES_UNIT smallint null, MT_MULTIPLIER numeric(8,3) null, MT_MULTIPLIER_SALES numeric(8,3) null, MT_MULTIPLIER_RC numeric(8,3) null, MT_STOCK numeric(10,3) null, MT_STOCK_DISCARDED numeric(10,3) null, MT_STOCK_DEALER numeric(10,3) null, MT_WEIGHT_NET numeric(8,4) null, MT_WEIGHT_GROSS numeric(8,4) null );
CREATE TABLE PRD_UNIT ( ID_UNIT smallint, DS_UNIT nvarchar(20) null, DS_UNIT_SHORT nvarchar(5) null );
CREATE TABLE PRM_PROMOTION ( ID_PROMOTION int NOT NULL, DS_PROMOTION nvarchar(40) null, DS_PROMOTION_NO nvarchar(10) null, ID_PROMOTION_TYPE smallint null, DT_VALID_FROM datetime null, DT_VALID_TO datetime null, DT_DELIVERY_DUE datetime null, ID_APPLICATION_MODE smallint null, ID_APPLICATION_CONDITION smallint null, DS_PARAMETER nvarchar(10) null, MT_USAGE_LIMIT smallint null, DS_NOTE nvarchar(250) null );
CREATE TABLE PRM_PROMOTION_REWARD ( ID_PROMOTION_REWARD int NOT NULL, ID_PROMOTION_RULE int null, ID_PROMOTION int null, ID_PRODUCT_GROUP int null, ID_PRODUCT int null, MT_DISCOUNT numeric(5,2) null, MT_MAX_DISCOUNT numeric(5,2) null, ID_UNIT smallint null, MT_FREE_AMOUNT smallint null, MT_DUE_DAYS smallint null, MT_ADDITIONAL_DUE_DAYS smallint null, DT_DUE datetime null, DS_PARAMETER nvarchar(10) null, MT_COMPANY_SHARE numeric(5,2) null );
CREATE TABLE PRM_PROMOTION_RULE ( ID_PROMOTION_RULE int NOT NULL, ID_PROMOTION int null, MT_AMOUNT int null, ID_UNIT smallint null, ID_PAYMENT_TYPE smallint null, MT_DUE_DAYS smallint null, MT_SEQUENCE smallint null, ID_CURRENCY smallint null );
CREATE TABLE PRM_PROMOTION_RULE_DETAIL ( ID_PROMOTION_RULE_DETAIL int NOT NULL, ID_PROMOTION_RULE int null, ID_PROMOTION int null, ID_PRODUCT_GROUP int null, ID_PRODUCT int null, MT_AMOUNT_FROM int null, MT_AMOUNT_TO int null, ID_UNIT smallint null, ID_CURRENCY smallint null );
CREATE TABLE SUR_ANSWER ( ID_ANSWER int NOT NULL, ID_QUESTION int null, DS_ANSWER nvarchar(100) null );
CREATE TABLE SUR_SURVEY ( ID_SURVEY int NOT NULL, DS_SURVEY nvarchar(50) null, DT_VALID_FROM datetime null, DT_VALID_TO datetime null, ID_TARGET smallint null, ID_PERIOD smallint null, MT_FREQUENCY smallint null, MT_ORDER smallint null );
CREATE TABLE SUR_SURVEY_QUESTION ( ID_SURVEY int null, ID_QUESTION int null, DS_QUESTION nvarchar(100) null, ID_ANSWER_TYPE smallint null, MT_LENGTH smallint null, MT_MIN int null, MT_MAX int null );

CREATE TABLE SRV_DEALER_STOCK ( ID_PRODUCT_UNIT int NOT NULL, MT_STOCK numeric(10,3) null, MT_STOCK_DISCARDED numeric(10,3) null );
CREATE TABLE SRV_SALES_PLAN ( ID_ROUTE int NOT NULL, ID_BRAND int NOT NULL, MT_SALES_PLAN numeric(10,2) null, MT_SALES_PLAN_KG numeric(10,2) null );
CREATE TABLE SRV_UPLOAD ( ID_UPLOAD integer primary key, ID_AGENT int, ID_RECONCILIATION int, DT_UPLOAD datetime, DS_DOCUMENT nvarchar(60), DS_TAG nvarchar(5), DS_COLUMNS text, DS_VALUES text );
CREATE TABLE SRV_ORDER ( ID_ORDER integer primary key, DS_ORDER_POCKET nvarchar(40), ID_AGENT int, ID_ROUTE int, ID_CUSTOMER int, DT_ORDER datetime, DT_SHIPMENT datetime, ID_ORDER_STATUS smallint, MT_NET_AMOUNT numeric(10,2), MT_TOTAL_AMOUNT numeric(10,2), DT_UPLOAD datetime );
CREATE TABLE SRV_ORDER_DETAIL ( ID_ORDER int, ID_ORDER_DETAIL int, ID_ORDER_DETAIL_TYPE smallint, ID_PRODUCT int, ID_UNIT smallint, MT_QUANTITY numeric(10,3), MT_PRICE_NET numeric(15,6) );
CREATE TABLE SRV_VISIT ( ID_VISIT integer primary key, DS_VISIT_POCKET nvarchar(40), ID_AGENT int, ID_ROUTE int, ID_CUSTOMER int, DT_VISIT_START datetime, DT_VISIT_END datetime, MT_ORDER numeric(10,2), ID_NOSALES_REASON int, FL_PLANNED smallint );

-- Settings sent to the device (it keys them itself). The service checks the agent against ID_AGENT and DS_PASSWORD,
-- and on each download stamps DT_LAST_TRANSFER and counts ID_SEQUENCE.DS_VALUE up (the pocket id prefix).
INSERT INTO APP_PARAMETER (ID_KEY, DS_KEY, DS_VALUE, MT_VALUE, DT_VALUE) VALUES
 (1, 'ID_AGENT', NULL, 1001, NULL),
 (2, 'DS_PASSWORD', '1234', NULL, NULL),
 (3, 'ID_ROUTE', NULL, 11, NULL),
 (4, 'ID_ROUTE_TYPE', NULL, 2, NULL),
 (5, 'DT_LAST_TRANSFER', NULL, NULL, NULL),
 (6, 'ID_RECONCILIATION', NULL, 1, NULL),
 (7, 'ID_SEQUENCE', '0', 7, NULL),
 (8, 'ID_DEALER', NULL, 501, NULL),
 (9, 'ID_DEALER_WAREHOUSE', NULL, 601, NULL),
 (10, 'ID_PRICE_LIST_DEFAULT', NULL, 1, NULL),
 (11, 'FL_GPS_ENABLED', NULL, 1, NULL),
 (12, 'FL_DATA_UPLOADED', NULL, 0, NULL),
 (13, 'FL_APPLICATION_IMPULSE', NULL, 1, NULL),
 (14, 'FL_UNIT_PRICES_INCLUDE_TAX', NULL, 0, NULL),
 (15, 'DS_HOME_CURRENCY', 'TRY', NULL, NULL),
 (16, 'DECIMAL_DIGITS', NULL, 2, NULL),
 (17, 'FL_ALLOW_NEGATIVE_STOCK', NULL, 0, NULL);

INSERT INTO CUS_CHANNEL VALUES (1, 'Traditional trade'), (2, 'Modern trade'), (11, 'Grocery'), (12, 'Kiosk'), (13, 'Cafe'), (21, 'Urban'), (31, 'Independent');

-- Route days run Monday to Sunday. Every customer but 2004 is on the route each day; 2002 has no coordinates.
INSERT INTO CUS_CUSTOMER (ID_CUSTOMER, DS_TITLE, DS_SIGNBOARD, DS_TAX_OFFICE, DS_TAX_NO, DS_BARCODE, FL_PAYMENT_TYPES, MT_PAYMENT_DUE,
  ID_CHANNEL1, ID_CHANNEL2, ID_CHANNEL3, ID_CHANNEL4, ID_PRICE_LIST_TYPE, ID_RISK_ACTION, ID_RISK_TYPE, MT_RISK_LIMIT, MT_MIN_ORDER_AMOUNT,
  ID_ACCOUNT_TYPE, DS_PARAMETER, DS_DAYS, MT_FREQUENCY, MT_SEQ1, MT_SEQ2, MT_SEQ3, MT_SEQ4, MT_SEQ5, MT_SEQ6, MT_SEQ7, DT_INITIAL,
  ID_CUSTOMER_ADDRESS, DS_ADDRESS, DS_ZIP_CODE, DS_CITY, DS_TOWN, DS_REGION, DS_TELEPHONE, ID_DEALER, FL_POS_MANDATORY,
  DS_ADDRESS_DESCRIPTION, MT_LATITUDE, MT_LONGITUDE, FL_GPS_APPROVED, FL_MEM_AUDIT_FOUND) VALUES
 (2001, 'Aurora Market Ltd', 'Aurora Market', 'Central', '1234567890', '8690000020011', '1000', 0, 1, 11, 21, 31, 1, 1, 1, 5000, 50,
  1, '00000000000000000000', '1111111', 1, 1, 1, 1, 1, 1, 1, 1, '2024-01-01 00:00:00',
  1, '12 Harbour Street', '34000', 'Istanbul', 'Kadikoy', 'Anatolia', '+90 216 555 0101', 501, 1,
  'Corner shop by the ferry', 40.9903, 29.0275, 1, 0),
 (2002, 'Birch Kiosk', 'Birch Kiosk', 'Central', '2234567890', '8690000020028', '1000', 0, 1, 12, 21, 31, 1, 1, 1, 2000, 0,
  1, '00000000000000000000', '1111111', 1, 2, 2, 2, 2, 2, 2, 2, '2024-01-01 00:00:00',
  2, '3 Station Square', '34000', 'Istanbul', 'Kadikoy', 'Anatolia', '+90 216 555 0102', 501, 0,
  'Kiosk at the bus stop', NULL, NULL, 0, 0),
 (2003, 'Cedar Grocery Co', 'Cedar Grocery', 'Central', '3234567890', '8690000020035', '1100', 0, 2, 11, 21, 31, 2, 1, 1, 8000, 0,
  1, '00000000000000000000', '1111111', 1, 3, 3, 3, 3, 3, 3, 3, '2024-01-01 00:00:00',
  3, '48 Market Road', '34000', 'Istanbul', 'Uskudar', 'Anatolia', '+90 216 555 0103', 501, 0,
  'Next to the pharmacy', 41.0227, 29.0152, 1, 0),
 (2004, 'Delta Cafe', 'Delta Cafe', 'Central', '4234567890', '8690000020042', '1000', 0, 1, 13, 21, 31, 1, 1, 1, 1500, 0,
  1, '00000000000000000000', '1010100', 1, 4, 4, 4, 4, 4, 4, 4, '2024-01-01 00:00:00',
  4, '7 Park Lane', '34000', 'Istanbul', 'Moda', 'Anatolia', '+90 216 555 0104', 501, 0,
  'Opposite the park gate', 40.9850, 29.0260, 1, 0);

INSERT INTO CUS_NOSALES_REASON VALUES (1, 'Shop closed'), (2, 'Enough stock'), (3, 'Owner absent');
INSERT INTO ACC_PAYMENT_TYPE VALUES (1, 'Cash', 0), (2, 'Credit card', 0), (3, 'Cheque', 1), (4, 'Bond', 1);
INSERT INTO ACC_CUSTOMER_BALANCE VALUES (2001, 330.5, 150, 100), (2002, 0, 0, 0), (2003, 0, 0, 0), (2004, 0, 0, 0);
-- Customer 2001: an invoice partly paid, a payment, and an open invoice.
INSERT INTO ACC_TRANSACTION_HISTORY VALUES
 (2001, 9001, datetime('now', 'localtime', 'start of day', '-30 days'), 1, 'INV-1001', 250, NULL, 100, 1, datetime('now', 'localtime', 'start of day')),
 (2001, 9002, datetime('now', 'localtime', 'start of day', '-10 days'), 1, 'COL-501', NULL, 150, 0, 2, datetime('now', 'localtime', 'start of day', '-10 days')),
 (2001, 9003, datetime('now', 'localtime', 'start of day', '-5 days'), 1, 'INV-1002', 80.5, NULL, 80.5, 1, datetime('now', 'localtime', 'start of day', '+25 days'));

-- Units 4 (raw case) and 5 (the home currency) are the reports' measures; no product is sold in them.
INSERT INTO PRD_UNIT VALUES (1, 'Piece', 'PC'), (2, 'Case', 'CS'), (3, 'Package', 'PK'), (4, 'Raw case', 'RC'), (5, 'TRY', 'TRY');
INSERT INTO PRD_CATEGORY VALUES (1, 'Beverages', 1), (2, 'Snacks', 2);
INSERT INTO PRD_BRAND VALUES (1, 1, 'Fizz'), (2, 1, 'Aqua'), (3, 2, 'Crunch');
INSERT INTO PRD_CATEGORY_SUB_DETAIL VALUES (1, NULL, '0.5 L', 1), (2, NULL, '1.5 L', 1), (3, NULL, '100 g', 2);
INSERT INTO PRD_PRODUCT VALUES
 (1, 'Fizz Cola 0.5L', 'Fizz Cola 0.5 L bottle', 'FZ-001', 1, 2, 2, 18, 1, 1, NULL, 1, NULL, 1, NULL, NULL, NULL, NULL, 1, 0, '11100', 1),
 (2, 'Fizz Orange 0.5L', 'Fizz Orange 0.5 L bottle', 'FZ-002', 1, 2, 2, 18, 1, 1, NULL, 1, NULL, 1, NULL, NULL, NULL, NULL, 1, 0, '11100', 1),
 (3, 'Fizz Cola 1.5L', 'Fizz Cola 1.5 L bottle', 'FZ-003', 1, 2, 2, 18, 1, 1, NULL, 1, NULL, 2, NULL, NULL, NULL, NULL, 1, 0, '11100', 1),
 (4, 'Aqua Still 0.5L', 'Aqua still water 0.5 L', 'AQ-001', 1, 2, 2, 8, 1, 2, NULL, 1, NULL, 1, NULL, NULL, NULL, NULL, 1, 0, '11100', 1),
 (5, 'Crunch Salted 100g', 'Crunch salted chips 100 g', 'CR-001', 1, 2, 2, 8, 1, 3, NULL, 2, NULL, 3, NULL, NULL, NULL, NULL, 1, 0, '11100', 1),
 (6, 'Crunch Paprika 100g', 'Crunch paprika chips 100 g', 'CR-002', 1, 2, 2, 8, 1, 3, NULL, 2, NULL, 3, NULL, NULL, NULL, NULL, 1, 0, '11100', 1);
-- Piece rows are the small unit, case rows the sales unit, package rows a pack of 2 to 5 pieces; MT_STOCK is the van, MT_STOCK_DEALER the dealer's stock.
INSERT INTO PRD_PRODUCT_UNIT VALUES
 (11, 1, 1, '8690000000011', 1, 0, 1, 0.05, 0.05, 200, 0, 400, 0.5, 0.55),
 (12, 1, 2, '8690000000012', 0, 1, 20, 1, 1, 10, 0, 20, 10, 11),
 (21, 2, 1, '8690000000021', 1, 0, 1, 0.05, 0.05, 200, 0, 400, 0.5, 0.55),
 (22, 2, 2, '8690000000022', 0, 1, 20, 1, 1, 10, 0, 20, 10, 11),
 (31, 3, 1, '8690000000031', 1, 0, 1, 0.1, 0.15, 100, 0, 200, 1.5, 1.6),
 (32, 3, 2, '8690000000032', 0, 1, 10, 1, 1.5, 10, 0, 20, 15, 16),
 (41, 4, 1, '8690000000041', 1, 0, 1, 0.05, 0.05, 200, 0, 400, 0.5, 0.52),
 (42, 4, 2, '8690000000042', 0, 1, 20, 1, 1, 10, 0, 20, 10, 10.5),
 (51, 5, 1, '8690000000051', 1, 0, 1, 0.04, 0.02, 250, 0, 500, 0.1, 0.11),
 (52, 5, 2, '8690000000052', 0, 1, 25, 1, 0.5, 10, 0, 20, 2.5, 2.8),
 (61, 6, 1, '8690000000061', 1, 0, 1, 0.04, 0.02, 250, 0, 500, 0.1, 0.11),
 (62, 6, 2, '8690000000062', 0, 1, 25, 1, 0.5, 10, 0, 20, 2.5, 2.8),
 (13, 1, 3, '8690000000013', 0, 0, 4, 0.2, 0.2, 50, 0, 100, 2, 2.2),
 (23, 2, 3, '8690000000023', 0, 0, 4, 0.2, 0.2, 50, 0, 100, 2, 2.2),
 (33, 3, 3, '8690000000033', 0, 0, 2, 0.2, 0.3, 50, 0, 100, 3, 3.2),
 (43, 4, 3, '8690000000043', 0, 0, 4, 0.2, 0.2, 50, 0, 100, 2, 2.08),
 (53, 5, 3, '8690000000053', 0, 0, 5, 0.2, 0.1, 50, 0, 100, 0.5, 0.55),
 (63, 6, 3, '8690000000063', 0, 0, 5, 0.2, 0.1, 50, 0, 100, 0.5, 0.55);
-- List 1 is the default (dealer) list; customer 2003 buys on list 2.
INSERT INTO PRD_PRICE_LIST VALUES
 (1, 1, 1, 1.25), (1, 1, 2, 25), (1, 2, 1, 1.25), (1, 2, 2, 25), (1, 3, 1, 2.4), (1, 3, 2, 24),
 (1, 4, 1, 0.6), (1, 4, 2, 12), (1, 5, 1, 1.1), (1, 5, 2, 27.5), (1, 6, 1, 1.1), (1, 6, 2, 27.5),
 (2, 1, 1, 1.2), (2, 1, 2, 24), (2, 2, 1, 1.2), (2, 2, 2, 24), (2, 3, 1, 2.3), (2, 3, 2, 23),
 (2, 4, 1, 0.55), (2, 4, 2, 11), (2, 5, 1, 1.05), (2, 5, 2, 26.25), (2, 6, 1, 1.05), (2, 6, 2, 26.25),
 (1, 1, 3, 5), (1, 2, 3, 5), (1, 3, 3, 4.8), (1, 4, 3, 2.4), (1, 5, 3, 5.5), (1, 6, 3, 5.5),
 (2, 1, 3, 4.8), (2, 2, 3, 4.8), (2, 3, 3, 4.6), (2, 4, 3, 2.2), (2, 5, 3, 5.25), (2, 6, 3, 5.25);
INSERT INTO PRD_PRODUCT_GROUP VALUES (1, 'Fizz drinks', 1), (2, 'Crunch chips', 1);
INSERT INTO PRD_PRODUCT_GROUP_DETAIL VALUES (1, NULL, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0), (2, NULL, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0);

-- Promotion 1: 5 % off Fizz drinks from 1 case on. Promotion 2: 1 case of Crunch chips free for every 5 cases of them,
-- the free product chosen from the group. Both cover every customer.
INSERT INTO PRM_PROMOTION VALUES
 (1, 'Fizz 5% off', 'P001', 1, '2020-01-01 00:00:00', '2099-12-31 00:00:00', '2099-12-31 00:00:00', 1, 1, '00000', NULL, '5% off Fizz drinks from 1 case'),
 (2, 'Crunch 5+1', 'P002', 1, '2020-01-01 00:00:00', '2099-12-31 00:00:00', '2099-12-31 00:00:00', 2, 1, '00000', NULL, '1 case of Crunch chips free per 5 cases');
INSERT INTO PRM_PROMOTION_RULE VALUES (1, 1, 0, 2, NULL, NULL, 1, NULL), (2, 2, 0, 2, NULL, NULL, 1, NULL);
INSERT INTO PRM_PROMOTION_RULE_DETAIL VALUES (1, 1, 1, 1, NULL, 1, 99999, 2, NULL), (2, 2, 2, 2, NULL, 5, 99999, 2, NULL);
INSERT INTO PRM_PROMOTION_REWARD VALUES
 (1, 1, 1, NULL, NULL, 5, 5, NULL, NULL, NULL, NULL, NULL, '00000', 100),
 (2, 2, 2, 2, NULL, NULL, NULL, 2, 1, NULL, NULL, NULL, '00000', 100);

-- Order attributes: a delivery slot (mandatory) and a payment kind. Favourite list 1 (customer 2001): Fizz Cola 1.5L, 2 cases.
INSERT INTO ORD_GROUP_CODE_TITLE VALUES ('Delivery slot', 'Payment', NULL, NULL, NULL, '10000');
INSERT INTO ORD_GROUP_CODE_VALUE VALUES ('ORD_GROUPCODE1', 1, 'Morning', 1), ('ORD_GROUPCODE1', 2, 'Afternoon', 2), ('ORD_GROUPCODE2', 3, 'Cash', 1), ('ORD_GROUPCODE2', 4, 'Credit', 2);
INSERT INTO PRD_FAVORITE_DETAIL VALUES (1, 1, 3, NULL, 2, 2);

-- Survey 1 covers customer 2001 only: one question of each answer kind (1 check, 2 radio, 3 numeric, 4 text).
INSERT INTO SUR_SURVEY VALUES (1, 'Store check', '2020-01-01 00:00:00', '2099-12-31 00:00:00', 1, 1, 1, 1);
INSERT INTO SUR_SURVEY_QUESTION VALUES
 (1, 1, 'Which brands are on the shelf?', 1, NULL, NULL, NULL),
 (1, 2, 'Is the cooler clean?', 2, NULL, NULL, NULL),
 (1, 3, 'How many Fizz facings are there?', 3, 3, 0, 100),
 (1, 4, 'Remarks on the display', 4, 100, NULL, NULL);
INSERT INTO SUR_ANSWER VALUES (1, 1, 'Fizz'), (2, 1, 'Aqua'), (3, 1, 'Crunch'), (4, 2, 'Yes'), (5, 2, 'No');

-- Messages 1 and 2 are the agent's; message 3 is for customer 2001.
INSERT INTO HHT_MESSAGE VALUES (1, 'New season price list is valid from Monday.', 1), (2, 'Route meeting on Friday at 9:00.', 1), (3, 'Please check the cooler temperature.', 2);

INSERT INTO CUS_COVERAGE (ID_COVERAGE, ID_PROMOTION, ID_MESSAGE, ID_SURVEY, ID_CUSTOMER, FL_EXCLUDE) VALUES
 (1, 1, NULL, NULL, NULL, 0), (2, 2, NULL, NULL, NULL, 0), (3, NULL, NULL, 1, 2001, 0), (4, NULL, 3, NULL, 2001, 0);
INSERT INTO CUS_COVERAGE (ID_COVERAGE, ID_FAVORITE, ID_CUSTOMER, FL_EXCLUDE) VALUES (5, 1, 2001, 0);

-- The last four visits of customer 2001: products sold and shelf stock, "idProduct;quantity" in pieces, joined by '@'.
INSERT INTO HHT_CUSTOMER_VISIT_STATISTICS VALUES
 (2001, datetime('now', 'localtime', 'start of day', '-7 days'), 1, '1;40@5;25@', '1;12@5;8@'),
 (2001, datetime('now', 'localtime', 'start of day', '-14 days'), 2, '1;20@4;20@', '1;10@4;6@'),
 (2001, datetime('now', 'localtime', 'start of day', '-21 days'), 3, '1;40@6;25@', '1;4@6;10@'),
 (2001, datetime('now', 'localtime', 'start of day', '-28 days'), 4, '2;20@5;25@', '2;9@5;5@');

-- Equipment: lookups, the dealer's equipment stock and customer 2001's coolers (the last one off the route).
INSERT INTO MEM_MODEL VALUES (1, 'Cooler SC-200'), (2, 'Cooler DC-400');
INSERT INTO MEM_LOGO_TYPE VALUES (1, 'Fizz'), (2, 'Aqua');
INSERT INTO MEM_AUDIT_PROBLEM VALUES (0, 'Not applicable'), (1, 'Code not found'), (2, 'Barcode not found'), (3, 'Bad serial'), (4, 'Bad logo'),
 (5, 'Mismatch'), (6, 'Swapped'), (7, 'Swap'), (8, 'Converted'), (9, 'Found'), (10, 'Not merchandised');
INSERT INTO MEM_MODEL_CATEGORY VALUES (1, 'Cooler', 'Refrigeration'), (2, 'Display rack', 'Merchandising');
INSERT INTO MEM_MODEL_TYPE VALUES (1, 'Single door'), (2, 'Double door');
INSERT INTO MEM_SUPPLIER VALUES (1, 'Polar Cooling Ltd'), (2, 'Shelfline Displays');
INSERT INTO MEM_WEAR_RATE VALUES (1, 'New'), (2, 'Used'), (3, 'Worn');
INSERT INTO MEM_BUSINESS_CATEGORY VALUES (1, 'Beverages'), (2, 'Snacks');
INSERT INTO MEM_INVENTORY VALUES (1, 1, 1, 5), (1, 2, 1, 2), (2, 1, 2, 4);
INSERT INTO MEM_CUSTOMER_INVENTORY VALUES (11, 2001, 1, '10000001', 'SN-100001', 1, 1), (11, 2001, 2, '10000002', 'SN-100002', 2, 2), (0, 2001, 3, '10000003', 'SN-100003', 1, 2);

-- The dealer's current stock, answered by ReceiveDealerStock, and route 11's monthly sales plan (raw cases) per brand.
INSERT INTO SRV_DEALER_STOCK VALUES (11, 960, 0), (12, 48, 0), (21, 480, 0), (22, 24, 0), (31, 300, 0), (32, 30, 0),
 (41, 0, 0), (42, 0, 0), (51, 750, 0), (52, 30, 0), (61, 500, 0), (62, 20, 0),
 (13, 240, 0), (23, 120, 0), (33, 150, 0), (43, 0, 0), (53, 150, 0), (63, 100, 0);
INSERT INTO SRV_SALES_PLAN VALUES (11, 1, 600, 6000), (11, 2, 200, 2000), (11, 3, 150, 750);

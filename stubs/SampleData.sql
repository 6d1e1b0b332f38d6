-- Schema and sample data of the MES database for the SQL Server stand-in: the tables and columns that the library's
-- queries name, and g_stock_order.released, which sys_release_stock_order sets.
CREATE TABLE sys_cust_pdline (cust_pdline_name TEXT, cust_pdline_desc TEXT, enabled TEXT);
INSERT INTO sys_cust_pdline VALUES ('L02', 'Seat line 2', 'Y'), ('L00', 'Closed line', 'N'), ('L01', 'Seat line 1', 'Y');

CREATE TABLE sys_model_type (type_id INTEGER, type_name TEXT);
INSERT INTO sys_model_type VALUES (1, 'Seat'), (2, 'Airbag');

CREATE TABLE sys_model (model_id INTEGER, model_name TEXT, model_alias TEXT, model_type_id INTEGER);
INSERT INTO sys_model VALUES (1, 'M100', 'Front seat', 1), (2, 'M200', 'Rear seat', 1), (3, 'A300', 'Side airbag', 2);

CREATE TABLE sys_part (part_id INTEGER, part_no TEXT, part_no_3c TEXT, part_spec TEXT, part_location TEXT, model_id INTEGER);
INSERT INTO sys_part VALUES (10, 'P-100', NULL, 'Seat M100', NULL, 1), (11, 'P-101', '3C-101', 'Frame', 'F', NULL),
    (12, 'P-102', NULL, 'Cover', 'R', NULL);

CREATE TABLE sys_bom (bom_id INTEGER, part_id INTEGER);
INSERT INTO sys_bom VALUES (1, 10);

CREATE TABLE sys_bom_detail (bom_id INTEGER, item_part_id INTEGER);
INSERT INTO sys_bom_detail VALUES (1, 11), (1, 12);

CREATE TABLE sys_enum (enum_type TEXT, enum_value TEXT, enum_desc TEXT);
INSERT INTO sys_enum VALUES ('sys_part_location', 'F', 'Front'), ('sys_part_location', 'R', 'Rear');

CREATE TABLE g_stock_order (order_no TEXT, released TEXT DEFAULT 'N');
INSERT INTO g_stock_order (order_no) VALUES ('SO001');

CREATE TABLE g_workorder (ruid INTEGER, type TEXT, part_id INTEGER, car_no TEXT, knr TEXT);
INSERT INTO g_workorder VALUES (1, 'S', 10, 'CAR01', 'KNR01'), (2, 'T', 10, 'CAR02', 'KNR02'), (3, 'N', 10, 'CAR03', 'KNR03');

CREATE TABLE g_workorder_detail (ruid INTEGER, workorder_id INTEGER, status INTEGER);
INSERT INTO g_workorder_detail VALUES (1, 1, 1), (2, 2, 1), (3, 3, 1);

CREATE TABLE g_workorder_sn (ruid INTEGER, serial_number TEXT, wo_detail_id INTEGER, part_id INTEGER, printed INTEGER,
    reprint_count INTEGER, create_ymd TEXT);
INSERT INTO g_workorder_sn VALUES (1, 'SN001', 1, 11, 0, 0, '2026-08-01 08:00:00'), (3, 'SN003', 2, 11, 0, 0, '2026-08-02 09:00:00'),
    (2, 'SN002', 1, 12, 0, 0, '2026-08-01 08:05:00'), (4, 'SN004', 3, 11, 0, 0, '2026-08-03 10:00:00'),
    (5, 'SN005', 1, 12, 1, 0, '2026-07-30 07:00:00');

CREATE TABLE g_tray (tray_id INTEGER, tray_code TEXT, tray_name TEXT, tray_seq INTEGER);
INSERT INTO g_tray VALUES (1, 'TC', 'Tray A', 1), (2, 'TC', 'Tray B', 2);

CREATE TABLE g_sn_tray (serial_number TEXT, tray_id INTEGER, tray_no TEXT, tray_loc INTEGER);
INSERT INTO g_sn_tray VALUES ('SN001', 1, 'T01', 1), ('SN002', 1, 'T01', 2), ('SN003', 2, 'T02', 1);

CREATE TABLE sys_model_prodinfo (model_id INTEGER, print_barcode TEXT, print_tray_page TEXT, print_insp_page TEXT,
    barcode_template TEXT, tray_page_template TEXT, insp_page_template TEXT, barcode_count INTEGER,
    tray_page_count INTEGER, insp_page_count INTEGER, insp_page_fillpattern TEXT);
INSERT INTO sys_model_prodinfo VALUES (1, 'Y', 'Y', 'N', 'SerialNumber.btw', 'TrayPage.xls', NULL, 1, 1, 0, NULL);

-- pelterio: the tables the handheld screens read and write (MariaDB).
-- v_gh_order_product and v_gh_lacing_package_barcode are views in the factory database; here they are plain tables.

-- 人员
create table gh_emp_info (
  gei_a_id int auto_increment primary key,
  gei_t_code varchar(50), gei_t_name varchar(50), gei_t_pass varchar(100), gbi_a_id int,
  gei_t_usedname varchar(50), gei_t_temp1 varchar(50), gei_t_position varchar(50)
);

-- 机台
create table gh_unit_list (
  gul_a_id int auto_increment primary key,
  gul_t_code varchar(50), gul_t_name varchar(50), gsi_i_produceSample int
);

create table gh_worksheet_main (
  gws_a_id int auto_increment primary key,
  gul_a_id int, goi_a_id int, gpl_a_id int
);

create table gh_order_tech_1 (
  goi_a_id int, gpl_a_id int,
  got_n_number_01 decimal(18,2), got_n_number_11 decimal(18,2), got_n_number_16 decimal(18,2),
  got_n_produceNum decimal(18,2), got_n_repairHardLevel decimal(18,2)
);

create table gh_qzl_questiondetail (
  gqqd_a_id int auto_increment primary key,
  goi_a_id int, gpl_a_id int, gqqd_t_fan varchar(20), gws_a_id int, gul_a_id int,
  gpl_t_code varchar(50), gpl_t_colorNo varchar(50), gqqd_t_machine varchar(50), gped_t_barcode varchar(20),
  gqqd_t_people varchar(50), gqqd_n_coursePiece_1 decimal(18,2), gqqd_t_people_2 varchar(50), gqqd_n_coursePiece_2 decimal(18,2),
  gqqd_t_people_3 varchar(50), gqqd_n_coursePiece_3 decimal(18,2), gqqd_t_people_4 varchar(50), gqqd_n_coursePiece_4 decimal(18,2),
  gqqd_i_firstFan_state int, gqqd_d_firstFan_time datetime, gqqd_t_firstFan_people varchar(50),
  gqqd_i_firstFanExamine_state int, gqqd_d_firstFanExamine_time datetime, gqqd_t_firstFanExamine_people varchar(50),
  gqqd_d_produceStart datetime, gqqd_d_produce datetime,
  gqqd_n_leftpiece decimal(18,2), gqqd_n_rightPiece decimal(18,2), gqqd_n_wholebadpiece decimal(18,2),
  gqqd_n_leftBadPiece decimal(18,2), gqqd_n_rightBadPiece decimal(18,2), gqqd_n_produceCost decimal(18,2), gqqd_t_hfPeople varchar(50)
);

create table gh_product_examinedetail (
  gped_a_id int auto_increment primary key,
  goi_a_id int, gpl_a_id int, gped_t_fan varchar(20), gped_t_barcode varchar(20),
  goi_t_code varchar(50), gpl_t_code varchar(50), gpl_t_colorNo varchar(50),
  gped_t_people varchar(50), gped_t_examine_group varchar(50), gped_d_productExamine datetime, gped_n_badpoint1 decimal(18,2),
  gped_t_updatePeople varchar(50), gped_d_updateTime datetime, gped_t_remark varchar(255),
  gped_t_middle_examinePeople varchar(50), gped_d_middle_examine datetime, gped_d_middle_update datetime,
  gped_n_badpoint2 decimal(18,2), gped_n_middle_remark varchar(255), gped_n_badpoint decimal(18,2), gped_n_repairHardLevel decimal(18,2),
  gped_d_repairBadpoint decimal(18,2), gped_d_repairBadpoint_1 decimal(18,2), gped_d_repairBadpoint_2 decimal(18,2),
  gped_d_repairPeople varchar(50), gped_d_repair datetime
);

-- 机台生产
create table gh_barcode_produce (
  gbp_a_id int auto_increment primary key,
  gbp_d_date datetime, gul_a_id int, gws_a_id int, goi_a_id int, gpl_a_id int, gped_a_id int,
  gpl_t_code varchar(50), gpl_t_colorNo varchar(50), gbp_d_update datetime, gbp_t_updatePeople varchar(50),
  gob_t_barcode varchar(20), gob_n_fan decimal(18,2), gbp_t_needleDistance varchar(50),
  gbp_n_fanPiece decimal(18,2), gbp_n_fanNeedle decimal(18,2), gbp_n_runNeedle decimal(18,2),
  gbp_t_class varchar(20), gbp_t_group varchar(50), gbp_t_producePeople varchar(50),
  gbp_d_startTime datetime, gbp_d_endTime datetime, gbp_n_costHour decimal(18,2),
  gbp_n_leftPiece decimal(18,2), gbp_n_rightPiece decimal(18,2), gbp_n_produceFan decimal(18,2),
  gbp_n_ineffectiveNeedle decimal(18,2), gbp_n_totalNeedle decimal(18,2),
  gbp_n_leftBadPiece decimal(18,2), gbp_n_rightBadPiece decimal(18,2), gbp_n_badpoint decimal(18,2)
);

create table v_gh_order_product (
  god_a_id int, gpl_a_id int, gcl_a_id int, gcl_t_name varchar(100), goi_a_id int, goi_t_code varchar(50),
  gpl_t_series varchar(50), gpl_t_code varchar(50), gpl_t_colorNo varchar(50), gut_t_name varchar(50),
  gpl_t_unit varchar(20), goi_t_principal varchar(50), gpl_t_needleDistance varchar(50)
);

-- 条检、切边
create table gh_order_afterdeal (
  goa_a_id int auto_increment primary key,
  goi_a_id int, gpl_a_id int, goi_t_code varchar(50), gpl_t_code varchar(50), gpl_t_colorNo varchar(50),
  goa_t_item varchar(50), goa_n_num decimal(18,2), goa_t_remark varchar(255), goa_d_deal datetime,
  goa_t_people varchar(50), goa_d_update datetime, goa_t_updatePeople varchar(50),
  goa_n_singleCostTime decimal(18,2), goa_n_totalCostTime decimal(18,2), goa_t_barcode varchar(20)
);

-- 样机生产
create table gh_business_info (
  gbi_t_code varchar(20), gbi_d_input datetime, gbi_t_productCode varchar(50), gbi_t_machine varchar(50),
  gbi_t_produceSamplePeople varchar(50), gbi_d_produceSampleDate datetime,
  gbi_d_produceStart datetime, gbi_d_produceEnd datetime, gbi_n_produceHour decimal(18,2)
);

create table gh_machine_needle (
  gmd_a_id int auto_increment primary key,
  gmd_t_updatePeople varchar(50), gmd_d_update datetime, gul_a_id int, gul_t_name varchar(50),
  gmd_d_date datetime, gmd_t_group varchar(20),
  gmd_n_startNeedle decimal(18,0), gmd_n_endNeedle decimal(18,0), gmd_n_runNeedle decimal(18,0)
);

-- 材料入库、出库
create table gh_material_catalogue (
  gmc_a_id int auto_increment primary key,
  gmc_t_name varchar(100), gmc_t_spec varchar(100), gmc_t_colorNo varchar(50)
);

create table gh_provide_catalogue (
  gpc_a_id int auto_increment primary key,
  gpc_t_name varchar(100)
);

create table gh_stock_input (
  gsi_a_id int auto_increment primary key,
  gpc_a_id int, gsi_t_code varchar(50), gsi_da_purchase datetime
);

create table gh_stock_detail (
  gsd_a_id int auto_increment primary key,
  gsi_a_id int, goi_a_id int, gpl_a_id int, gsd_t_unionCode varchar(50), gsd_da_todate datetime,
  gsd_d_num decimal(18,2), gsd_n_useinstock decimal(18,2), gsd_d_price decimal(18,2),
  gmc_a_id int, gmc_t_code varchar(50), gmc_t_name varchar(100), gmc_t_type varchar(50), gmc_t_texture varchar(50),
  gmc_t_spec varchar(100), gmc_t_colorNo varchar(50), gmc_t_color varchar(50), gmc_t_unit varchar(20), gtm_a_id int, gci_a_id int
);

create table gh_material_income (
  gmi_a_id int primary key,
  gmi_t_code varchar(50), gmi_da_income datetime, gpc_a_id int, gsl_a_id int,
  gmi_t_principal varchar(50), gmi_t_minister varchar(50), gmi_i_verify_state int, gmi_t_remark varchar(1000)
);

create table gh_material_incomedetail (
  gmid_a_id int auto_increment primary key,
  gmi_a_id int, gpc_a_id int, gpc_t_name varchar(100), gsi_a_id int, gsi_t_code varchar(50), gsd_a_id int, gsd_d_num decimal(18,2),
  gmc_a_id int, gmc_t_code varchar(50), gmc_t_name varchar(100), gmc_t_type varchar(50), gmc_t_texture varchar(50),
  gmc_t_spec varchar(100), gmc_t_colorNo varchar(50), gmc_t_color varchar(50), gmc_t_unit varchar(20), gtm_a_id int, gci_a_id int,
  gmid_t_lotNumber varchar(50), gmid_d_num decimal(18,2), gmid_d_price decimal(18,2), gmid_d_sum decimal(18,2), gmid_d_paynum decimal(18,2),
  gmid_da_todate datetime, gmid_t_storePosition varchar(20), gmid_i_printState int, gmid_t_printPeople varchar(50),
  gmid_d_printTime datetime, gmid_t_incomeBarcode varchar(20)
);

create table gh_material_outcome (
  gmo_a_id int primary key,
  gmo_t_department varchar(50), gmo_t_code varchar(50), gmo_da_outcome datetime, gsl_a_id int,
  gmo_t_principal varchar(50), gmo_t_minister varchar(50), gmo_i_verify_state int
);

create table gh_material_outcomedetail (
  gmo_a_id int, gmc_a_id int, gmc_t_code varchar(50), gmc_t_name varchar(100), gmc_t_type varchar(50), gmc_t_texture varchar(50),
  gmc_t_spec varchar(100), gmc_t_colorNo varchar(50), gmc_t_color varchar(50), gmc_t_unit varchar(20), gtm_a_id int,
  gmod_t_lotNumber varchar(50), gmod_d_requestnum decimal(18,2), gmod_d_num decimal(18,2), gmod_t_storePosition varchar(20),
  gmod_t_outcomeBarcode varchar(20), gcl_a_id int, gcl_t_name varchar(100), goi_a_id int, goi_t_code varchar(50),
  gpl_a_id int, gpl_t_code varchar(50), gpl_t_series varchar(50), gpl_t_colorNo varchar(50), gpl_t_unitType varchar(50),
  gpl_t_unit varchar(20), goi_t_principal varchar(50), link_god_a_id int
);

-- 订单
create table gh_customer_list (
  gcl_a_id int auto_increment primary key,
  gcl_t_name varchar(100)
);

create table gh_order_info (
  goi_a_id int auto_increment primary key,
  goi_t_code varchar(50), gcl_a_id int, goi_t_principal varchar(50)
);

create table gh_order_detail (
  god_a_id int auto_increment primary key,
  goi_a_id int, gpl_a_id int, gpl_t_code varchar(50), gpl_t_series varchar(50), gpl_t_colorNo varchar(50),
  gpl_t_unitType varchar(50), gpl_t_unit varchar(20), gci_a_id int, god_d_price decimal(18,2)
);

create table gh_prodc_used (
  gpl_a_id int, gmc_a_id int
);

create table gh_product_list (
  gpl_a_id int auto_increment primary key,
  gpl_n_courseWidth decimal(18,2)
);

-- 条码入库、装箱、出库
create table v_gh_lacing_package_barcode (
  gled_t_package_barcode varchar(20), gcl_a_id int, gcl_t_name varchar(100), goi_a_id int, goi_t_code varchar(50),
  gpl_a_id int, gpl_t_code varchar(50), gpl_t_series varchar(50), gpl_t_colorNo varchar(50), gut_t_name varchar(50),
  gpl_t_unit varchar(20), gtm_a_id int, goi_t_principal varchar(50), gpl_n_length decimal(18,2),
  gled_t_lotNumber varchar(50), gled_t_rl varchar(20), actualMeter decimal(18,2)
);

create table gh_barcode_number (
  gbn_t_barcode varchar(20), gbn_n_actualMeterSum decimal(18,2)
);

create table gh_product_income (
  gpi_a_id int primary key,
  gpi_t_department varchar(50), gpi_t_code varchar(20), gpi_da_income datetime, gsl_a_id int,
  gpi_t_principal varchar(50), gpi_i_verify_state int
);

create table gh_product_incomedetail (
  gpi_a_id int, gcl_a_id int, gcl_t_name varchar(100), goi_a_id int, goi_t_code varchar(50),
  gpl_a_id int, gpl_t_code varchar(50), gpl_t_series varchar(50), gpl_t_colorNo varchar(50), gpl_t_unitType varchar(50),
  gpl_t_unit varchar(20), gtm_a_id int, gpid_t_principal varchar(50), gpid_t_lotNumber varchar(50),
  gpid_d_incomeMeter decimal(18,2), gpl_t_RL varchar(20), gpl_n_length decimal(18,2), gpid_t_queryCode varchar(20),
  gpid_t_inboxPeople varchar(50), gpid_d_inbox datetime, gpid_t_place varchar(50), gpid_t_C_NO varchar(20), gpid_t_place_boxcode varchar(50)
);

create table gh_outcome_plan (
  gpl_a_id int, gop_t_place varchar(50), gop_n_num decimal(18,2)
);

create table gh_product_outcome (
  gpo_a_id int primary key,
  gpo_t_code varchar(20), gpo_da_outcome datetime, gcl_a_id int, gsl_a_id int,
  gpo_t_principal varchar(50), gpo_i_verify_state int
);

create table gh_product_outcomedetail (
  gpo_a_id int, gcl_a_id int, gcl_t_name varchar(100), goi_a_id int, goi_t_code varchar(50),
  gpl_a_id int, gpl_t_code varchar(50), gpl_t_series varchar(50), gpl_t_colorNo varchar(50), gpl_t_unitType varchar(50),
  gpl_t_unit varchar(20), gtm_a_id int, gpod_t_principal varchar(50), gpod_t_lotNumber varchar(50),
  gpod_d_outcomeMeter decimal(18,2), gpl_t_RL varchar(20), gpl_n_WIDTH decimal(18,2), gpod_a_MP int,
  gpod_n_LENGTH decimal(18,2), gpod_n_QTY decimal(18,2), gci_a_id int, gpod_n_PRICE decimal(18,2), gpod_n_AMOUNT decimal(18,2),
  gpod_t_place varchar(50), gpod_t_queryCode varchar(20), gpod_C_NO varchar(20), gpod_n_actualMeter decimal(18,2)
);

-- 序列表
create table gh_material_income_seq (ID int);
insert into gh_material_income_seq(ID) values(0);
create table gh_material_outcome_seq (ID int);
insert into gh_material_outcome_seq(ID) values(0);
create table gh_product_income_seq (ID int, PAGE_CODE varchar(20));
insert into gh_product_income_seq(ID, PAGE_CODE) values(0, '20000101000');
create table gh_product_inbox_seq (ID int, PAGE_CODE varchar(20));
insert into gh_product_inbox_seq(ID, PAGE_CODE) values(0, '20000101000');
create table gh_product_outcome_seq (ID int, PAGE_CODE varchar(20));
insert into gh_product_outcome_seq(ID, PAGE_CODE) values(0, '20000101000');

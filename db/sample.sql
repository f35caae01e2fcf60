-- pelterio: a little sample data for trying the screens. Every worker's password is 1234.
insert into gh_emp_info(gei_t_code,gei_t_name,gei_t_pass,gbi_a_id,gei_t_temp1,gei_t_position) values
('1201','王仓管','81DC9BDB52D04DC20036DBD8313ED055',12,'仓库',''),
('1202','李仓管','81DC9BDB52D04DC20036DBD8313ED055',12,'仓库',''),
('0701','张机工','81DC9BDB52D04DC20036DBD8313ED055',7,'机台甲班','班长'),
('0702','赵机工','81DC9BDB52D04DC20036DBD8313ED055',7,'机台乙班',''),
('0801','钱检验','81DC9BDB52D04DC20036DBD8313ED055',8,'检验甲班',''),
('0901','孙补绣','81DC9BDB52D04DC20036DBD8313ED055',9,'补绣',''),
('1001','周条检','81DC9BDB52D04DC20036DBD8313ED055',10,'后道',''),
('1801','吴材料','81DC9BDB52D04DC20036DBD8313ED055',18,'材料','');

-- 订单 SO1001: 客户 华美服饰, 品号 P1001, 每匹12条、2400针, 订单10匹
insert into gh_customer_list(gcl_a_id,gcl_t_name) values(1,'华美服饰');
insert into gh_order_info(goi_a_id,goi_t_code,gcl_a_id,goi_t_principal) values(1,'SO1001',1,'张三');
insert into gh_order_detail(god_a_id,goi_a_id,gpl_a_id,gpl_t_code,gpl_t_series,gpl_t_colorNo,gpl_t_unitType,gpl_t_unit,gci_a_id,god_d_price) values
(1,1,1,'P1001','S1','白','经编','米',1,8.5);
insert into v_gh_order_product(god_a_id,gpl_a_id,gcl_a_id,gcl_t_name,goi_a_id,goi_t_code,gpl_t_series,gpl_t_code,gpl_t_colorNo,gut_t_name,gpl_t_unit,goi_t_principal,gpl_t_needleDistance) values
(1,1,1,'华美服饰',1,'SO1001','S1','P1001','白','经编','米','张三','E18');
insert into gh_product_list(gpl_a_id,gpl_n_courseWidth) values(1,1.5);
insert into gh_order_tech_1(goi_a_id,gpl_a_id,got_n_number_01,got_n_number_11,got_n_number_16,got_n_produceNum,got_n_repairHardLevel) values(1,1,2400,12,4,10,1.5);

-- 机台、加工指示 (样机1# 做样机)
insert into gh_unit_list(gul_a_id,gul_t_code,gul_t_name,gsi_i_produceSample) values(1,'01','01#',0),(2,'02','02#',0),(3,'Y1','样机1#',1);
insert into gh_worksheet_main(gws_a_id,gul_a_id,goi_a_id,gpl_a_id) values(1,1,1,1);

-- 匹: 条码 A0000001 至 A0000003
insert into gh_qzl_questiondetail(goi_a_id,gpl_a_id,gqqd_t_fan,gpl_t_code,gpl_t_colorNo,gped_t_barcode) values
(1,1,'1','P1001','白','A0000001'),(1,1,'2','P1001','白','A0000002'),(1,1,'3','P1001','白','A0000003');
insert into gh_product_examinedetail(goi_a_id,gpl_a_id,gped_t_fan,gped_t_barcode,goi_t_code,gpl_t_code,gpl_t_colorNo) values
(1,1,'1','A0000001','SO1001','P1001','白'),(1,1,'2','A0000002','SO1001','P1001','白'),(1,1,'3','A0000003','SO1001','P1001','白');

-- 样机生产: 条码 Y0000001, Y0000002 (花型 H2001)
insert into gh_business_info(gbi_t_code,gbi_d_input,gbi_t_productCode,gbi_t_machine) values
('Y0000001','2026-12-01','H2001','样机1#'),('Y0000002','2026-12-01','H2001','样机1#');

-- 材料: 物料1 涤纶丝, 采购单 CG2026001 (华丰纺织), 单号 U2026001
insert into gh_material_catalogue(gmc_a_id,gmc_t_name,gmc_t_spec,gmc_t_colorNo) values(1,'涤纶丝','150D/48F','C-01');
insert into gh_provide_catalogue(gpc_a_id,gpc_t_name) values(1,'锦锋化纤'),(2,'华丰纺织');
insert into gh_stock_input(gsi_a_id,gpc_a_id,gsi_t_code,gsi_da_purchase) values(1,2,'CG2026001',curdate());
insert into gh_stock_detail(gsd_a_id,gsi_a_id,goi_a_id,gpl_a_id,gsd_t_unionCode,gsd_da_todate,gsd_d_num,gsd_n_useinstock,gsd_d_price,
  gmc_a_id,gmc_t_code,gmc_t_name,gmc_t_type,gmc_t_texture,gmc_t_spec,gmc_t_colorNo,gmc_t_color,gmc_t_unit,gtm_a_id,gci_a_id) values
(1,1,1,1,'U2026001',curdate(),100,0,12.5,1,'M001','涤纶丝','原料','涤纶','150D/48F','C-01','白','KG',1,1);
insert into gh_prodc_used(gpl_a_id,gmc_a_id) values(1,1);

-- 成品打包条码 K0000001 至 K0000003, 出荷地点 A 的出货计划
insert into v_gh_lacing_package_barcode(gled_t_package_barcode,gcl_a_id,gcl_t_name,goi_a_id,goi_t_code,gpl_a_id,gpl_t_code,gpl_t_series,gpl_t_colorNo,gut_t_name,gpl_t_unit,gtm_a_id,goi_t_principal,gpl_n_length,gled_t_lotNumber,gled_t_rl,actualMeter) values
('K0000001',1,'华美服饰',1,'SO1001',1,'P1001','S1','白','经编','米',1,'张三',50,'L01','R',25.5),
('K0000001',1,'华美服饰',1,'SO1001',1,'P1001','S1','白','经编','米',1,'张三',50,'L01','R',24.5),
('K0000002',1,'华美服饰',1,'SO1001',1,'P1001','S1','白','经编','米',1,'张三',50,'L01','L',48),
('K0000003',1,'华美服饰',1,'SO1001',1,'P1001','S1','白','经编','米',1,'张三',50,'L02','R',52);
insert into gh_barcode_number(gbn_t_barcode,gbn_n_actualMeterSum) values('K0000001',50),('K0000002',48),('K0000003',52);
insert into gh_outcome_plan(gpl_a_id,gop_t_place,gop_n_num) values(1,'A',1000);

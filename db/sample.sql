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

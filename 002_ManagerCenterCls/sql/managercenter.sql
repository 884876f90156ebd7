-- 管理中心数据库：002_ManagerCenterCls 各数据服务所用的表和列（MariaDB，lower_case_table_names=1）
CREATE DATABASE IF NOT EXISTS managercenter DEFAULT CHARACTER SET utf8mb4;
USE managercenter;

CREATE TABLE area (AREA_ID varchar(20) PRIMARY KEY, NAME varchar(50));

CREATE TABLE authority (AUTHORITY_ID int PRIMARY KEY, LEVEL int, FID int, NAME varchar(50), EN_NAME varchar(50));

CREATE TABLE card (Sequence int, CARD_NUMBER varchar(20) PRIMARY KEY, CARD_BELONG varchar(20), CARD_TYPE int, VALID_TIME date,
  State int, reminder int, person_id int);

CREATE TABLE card_reg (ID int AUTO_INCREMENT PRIMARY KEY, Sequence int, CARD_NUMBER varchar(20), REG_EQUIP varchar(20),
  IS_REGIST int, lift varchar(20));

-- code/code_reg：CodeSv、Code_regSv 用 REGIST_KEY 和 USER，DRAVEVIOCodeSv、DRAVEVIOCode_regSv 用 Account
CREATE TABLE code (ID int AUTO_INCREMENT PRIMARY KEY, REGIST_KEY varchar(50), Account varchar(50));

CREATE TABLE code_reg (ID int AUTO_INCREMENT PRIMARY KEY, USER varchar(20), REGIST_KEY varchar(50), Account varchar(50));

CREATE TABLE department (DEPARTMENT_ID int AUTO_INCREMENT PRIMARY KEY, NAME varchar(50));

CREATE TABLE equipment (Mark bigint unsigned PRIMARY KEY, EQUIP_NUMBER varchar(20), NAME varchar(50), IP varchar(20),
  POSITION_X int, POSITION_Y int, AREA_ID varchar(20), MAC varchar(20), No5 int NOT NULL DEFAULT 0,
  FaceVersion int NOT NULL DEFAULT 0, DevFaceVersion int NOT NULL DEFAULT 0,
  PersonVersion int NOT NULL DEFAULT 0, DevPersonVersion int NOT NULL DEFAULT 0);

CREATE TABLE equipment_online (EQUIPMENT varchar(20), CHECKSQE int, PRESTATE int, NOWSTATE int, FLAG int, No5 int);

-- HITCH_TIME 为 yyyyMMddHHmmss 文本
CREATE TABLE hitch_record (ID int AUTO_INCREMENT PRIMARY KEY, EQUIPMENT varchar(20), HITCH_EQUIPMENT varchar(20), No5 int,
  HITCH_TYPE int, HITCH_TIME varchar(14));

CREATE TABLE manager (MANAGER_ID int AUTO_INCREMENT PRIMARY KEY, NAME varchar(20), SEX varchar(20), ACCOUNT_NAME varchar(20),
  BIRTH_DATE datetime, CERTIFICATE varchar(50), DEPARTMENT int, POSITION varchar(50), ADDRESS varchar(100),
  TELEPHONE varchar(50), MOBIPHONE varchar(50), PICTURE longblob);

CREATE TABLE manager_authority (ID int AUTO_INCREMENT PRIMARY KEY, ACCOUNT varchar(20), AUTHORITY_ID int);

CREATE TABLE person (ID int AUTO_INCREMENT PRIMARY KEY, EQUIPMENT varchar(20), Name varchar(20), Type int, SEX varchar(20),
  BIRTH_DATE date, ADDRESS varchar(100), TELEPHONE varchar(20), MOBIPHONE varchar(20), CERTIFICATE_NUM varchar(50),
  WORK_ADDR varchar(50), RELATIONSHIP varchar(20), OCCUPANCY_DATE date, REMARKS varchar(100), PICTURE longblob,
  Roomed varchar(20), PersonedId int, CredentialTypeCode int, SourceTypeCode int, EntranceTypeCode int);

CREATE TABLE record (ID int AUTO_INCREMENT PRIMARY KEY, Event_Type int, Operate_Type int, Number varchar(20),
  Comment varchar(200), Validity datetime, State int, AccountName varchar(20), RecordTime datetime);

CREATE TABLE sendmessage_record (MESSAGE_ID int AUTO_INCREMENT PRIMARY KEY, IS_SUCCESS int);

CREATE TABLE syspara (Name varchar(50), Value varchar(200));

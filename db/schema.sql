-- The tables and views that the service reads and writes, for SQLite: sqlite3 config.db < db/schema.sql
-- need_encrypt keeps 'True'/'False' (how SQL Server hands a bit to .NET); is_online keeps 1/0.

create table tb_bel_application_category (
    id integer primary key,
    name varchar(100),
    parent_id int,
    [description] varchar(200)
);

create table tb_bel_application (
    id integer primary key,
    name varchar(100),
    application_key varchar(100),
    application_type varchar(50),
    application_category_id int,
    status varchar(20),
    check_filename varchar(100)
);

create table tb_bel_monitor_contact (
    id integer primary key,
    name varchar(50),
    sms varchar(50),
    email varchar(100)
);

create table re_bel_application_contact (
    application_id int,
    contact_id int
);

create table re_bel_application_category_contact (
    application_category_id int,
    contact_id int
);

create table tb_bel_server (
    id integer primary key,
    name varchar(100),
    ip_address varchar(50),
    port int
);

create table tb_bel_server_ip (
    server_id int,
    ip_address varchar(50)
);

create table re_bel_application_server (
    server_id int,
    application_id int,
    service_address varchar(200),
    local_path varchar(200),
    environment_type varchar(20),
    status varchar(20),
    is_online bit
);

create table tb_bel_application_version (
    id integer primary key,
    version varchar(50)
);

create table tb_bel_application_config_publish_lastUpdateTime (
    application_id int,
    environment_type varchar(20),
    version_id int,
    last_update_time datetime
);

create table tb_bel_application_config_file_publish_lastUpdateTime (
    application_id int,
    environment_type varchar(20),
    version_id int,
    last_update_time datetime
);

create table tb_bel_application_config_publish (
    application_id int,
    environment_type varchar(20),
    version_id int,
    m_key varchar(200),
    m_value text,
    need_encrypt bit,
    resource_sid int
);

create table tb_bel_application_config_file_publish (
    application_id int,
    environment_type varchar(20),
    version_id int,
    name varchar(200),
    [content] text
);

create view view_bel_application_config_publish as
select p.application_id, p.environment_type, v.version, p.m_key, p.m_value, p.need_encrypt, p.resource_sid
from tb_bel_application_config_publish p inner join tb_bel_application_version v on p.version_id = v.id;

create view view_bel_application_config_file_publish as
select p.application_id, p.environment_type, v.version, p.name, p.[content]
from tb_bel_application_config_file_publish p inner join tb_bel_application_version v on p.version_id = v.id;

create table tb_log_file_collect_data (
    id integer primary key,
    application_id int not null,
    server_id int not null,
    log_folder varchar(200) not null,
    last_collect_file varchar(200),
    last_collect_index bigint,
    last_collect_time datetime,
    update_time datetime not null,
    creation_time datetime not null
);

create table tb_log_file_collect_error (
    id integer primary key,
    application_id int,
    server_id int,
    log_folder varchar(200),
    last_collect_file varchar(200),
    last_collect_index bigint,
    error_type varchar(100) not null,
    error_message text not null,
    creation_time datetime not null
);

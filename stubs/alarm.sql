-- The alarm schema for oracle.sh. to_date reads by the format model.
set names utf8mb4;
create database alarm;
use alarm;
grant all on alarm.* to alarm@'127.0.0.1' identified by 'alarm';
create table alarm_device_type (dbid int, typename varchar2(50));
create table alarm_accept_person (dbid int, personname varchar2(50));
create table alarm_device (dbid int primary key, active int, devcode varchar2(50), devname varchar2(100),
  factory varchar2(100), installdate date, gaocheng int, height int, latitude int, longtitude int,
  devicetype_id int, acceptperson_id int);
create sequence seq_device_id;
insert into alarm_device_type values (1, 'GX'), (2, 'GL');
insert into alarm_accept_person values (1, '张三'), (2, '李四');
delimiter //
create function to_date(s varchar2, f varchar2) return date as
begin
  return str_to_date(regexp_replace(s, '[^0-9A-Za-z]+', ' '), replace(replace(replace(replace(replace(replace(
    regexp_replace(lower(f), '[^0-9a-z]+', ' '), 'yyyy', '%Y'), 'mm', '%m'), 'dd', '%d'), 'hh24', '%H'), 'mi', '%i'), 'ss', '%s'));
end;
//

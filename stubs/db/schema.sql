-- STAND-IN for the hotel database (Sybase SQL Anywhere): the tables and columns that the project's
-- SQL uses, and the two functions it calls, on PostgreSQL. Loading it again starts from empty tables.
drop table if exists INTERFACE_MESSAGE, RequlaProxy, ExternalTransferParams, EVENTTABLE, PERMANENTGUEST, interfaces, ServiceRegistration cascade;

create table INTERFACE_MESSAGE (
    ID serial primary key,
    INTERFACEID int not null,
    CODEID int,
    MESSAGESTATUS int not null default -1,
    APPMODULEID int not null default 1,
    CREATEDATETIME timestamp not null default now(),
    MESSAGEDATA text,
    ErrorText varchar(255)
);

create table RequlaProxy (
    ID serial primary key,
    Transaction_id uuid,
    AppModuleId int,
    SurName varchar(100), FirstName varchar(100), Patronymic varchar(100),
    TrSurName varchar(100), TrFirstName varchar(100), TrPatronymic varchar(100),
    Foreigner int, Gender int, StatusExporte int,
    Birthday varchar(30),
    BirthCountry varchar(100), Alpha3CodeBirthCountry varchar(3), BirthPlace varchar(255),
    BirthRegion varchar(100), BirthArea varchar(100), BirthCity varchar(100), BirthLocality varchar(100),
    Alpha3Code varchar(3),
    IdentityDocName varchar(255), FmsIdentityDocCode int,
    IdentityDocSeries varchar(20), IdentityDocNumber varchar(30),
    IdentityDocDateGive varchar(30), IdentityDocDateValidUntil varchar(30),
    IdentityDocCodeSubDivisions varchar(20), IdentityDocWhoGive varchar(255),
    FanId varchar(30),
    VisaValidFrom varchar(30), VisaValidUntil varchar(30), VisaNumber varchar(30), VisaType varchar(50),
    VisaNumberOfEntries varchar(20),
    LedColor varchar(20),
    Photo bytea,
    Address varchar(500),
    City varchar(100)
);

create table ExternalTransferParams (
    ID serial primary key,
    InterfaceId int, IntVal int, CharVal varchar(500), ExtInfo varchar(500),
    DateTimeVal timestamp, Comments varchar(1000), Title varchar(255)
);

create table EVENTTABLE (
    ID serial primary key,
    EVENTID int, ADDITIONAL varchar(1000), ForeignADDITIONAL varchar(1000),
    USERLOGIN varchar(50), USERNAME varchar(100), GUESTNAME varchar(100),
    RESERVID int, GROUPMASTERID int, BANQRESERVID int
);

create table PERMANENTGUEST (
    ID int primary key,
    Photo bytea
);
insert into PERMANENTGUEST (ID) values (1);

create table interfaces (
    Id int primary key,
    Inter_Data varchar(1000)
);

-- Every call of RegService lands here.
create table ServiceRegistration (
    ID serial primary key,
    NumOperation int, WorkStation varchar(255), IPAddress varchar(50), PortNumber int,
    Description varchar(255), Title varchar(255), AppModuleId int,
    RegDateTime timestamp not null default now()
);

-- The oldest command of the interface in that status for that application module, not older
-- than the expiry (in minutes); 0 when there is none.
create or replace function GetFirstCmdByDateTime(aInterfaceId int, aStatus int, aAppModuleId int, aExpireMinutes double precision)
returns int language sql as $$
    select coalesce((select ID from INTERFACE_MESSAGE
                      where INTERFACEID = aInterfaceId and MESSAGESTATUS = aStatus and APPMODULEID = aAppModuleId
                        and CREATEDATETIME >= now() - aExpireMinutes * interval '1 minute'
                      order by CREATEDATETIME, ID
                      limit 1), 0)
$$;

create or replace function RegService(aNumOperation int, aWorkStation varchar, aIPAddress varchar, aPortNumber int,
                                      aDescription varchar, aTitle varchar, aAppModuleId int)
returns int language sql as $$
    insert into ServiceRegistration (NumOperation, WorkStation, IPAddress, PortNumber, Description, Title, AppModuleId)
    values (aNumOperation, aWorkStation, aIPAddress, aPortNumber, aDescription, aTitle, aAppModuleId)
    returning ID
$$;

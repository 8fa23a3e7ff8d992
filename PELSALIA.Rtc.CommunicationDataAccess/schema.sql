-- Tables of the meeting data (DataBaseAccess, database back end), with the columns its SQL uses.
-- Dates are timestamps and the status, flag and channel columns integers, as MSSqlDB.Select reads
-- them; the rest is text. Keys are the ones DataBaseAccess checks before it updates or inserts.
-- The application catalogue gets the entries of SLAPMaster.xml (the XML back end's catalogue).

CREATE TABLE IF NOT EXISTS CommunicationInfo (
    CommunicationID     varchar(64) NOT NULL PRIMARY KEY,
    CommunicationName   text,
    StartDateTime       timestamp,
    EndDateTime         timestamp,
    UserListDeliveryWay integer,
    CommunicationStatus integer,
    ErrorStatus         integer
);

CREATE TABLE IF NOT EXISTS Participant (
    CommunicationID varchar(64) NOT NULL,
    UserID          varchar(64) NOT NULL,
    UserName        text,
    PRIMARY KEY (CommunicationID, UserID)
);

CREATE TABLE IF NOT EXISTS CommunicationSLAP (
    CommunicationID varchar(64) NOT NULL,
    InnerSLAPID     varchar(64) NOT NULL,
    SLAPID          varchar(64),
    BootFlag        integer,
    ChannelID       integer,
    PRIMARY KEY (CommunicationID, InnerSLAPID)
);

CREATE TABLE IF NOT EXISTS SLAPMaster (
    SLAPID     varchar(64) NOT NULL PRIMARY KEY,
    SLAPName   text,
    SLAPFlag   integer,
    CLSID      text,
    ObjectName text
);

CREATE TABLE IF NOT EXISTS UsersRights (
    CommunicationID varchar(64) NOT NULL,
    UserID          varchar(64) NOT NULL,
    Rights          text,
    PRIMARY KEY (CommunicationID, UserID)
);

CREATE TABLE IF NOT EXISTS OperationRights (
    CommunicationID       varchar(64) NOT NULL PRIMARY KEY,
    MaxSpeakers           text,
    AutoSpeakerAllocation text
);

INSERT INTO SLAPMaster (SLAPID, SLAPName, SLAPFlag, CLSID, ObjectName) VALUES
    ('1001', 'Chat', 1, '', 'CALTETIX.Softphone.DataMeeting.Chat.ChatClient'),
    ('1002', 'FileTransfer', 1, '', 'CALTETIX.Softphone.DataMeeting.FileTransfer.FileTransferClient'),
    ('1003', 'Video', 1, '', 'CALTETIX.Softphone.DataMeeting.Video.VideoClient')
ON CONFLICT (SLAPID) DO NOTHING;

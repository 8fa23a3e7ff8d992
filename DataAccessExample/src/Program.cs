/*
 * Runs CommunicationDataAccess through a whole meeting cycle against XML files or the database. It
 * checks that SLAPMaster has SLAPID 1001, then writes a meeting master, two participants and a
 * SLAP link. It reads these back, changes the status, and parses the meeting's XML definition into
 * RtcTable. Finally it ends the meeting, deletes it and lists meetings before and after. Check
 * prints int result codes and Show prints a GenericTable. Neither stops the run on an error, so
 * later steps still run after a failure. Exit codes are 2 for bad arguments, 1 for a missing
 * SLAPID 1001 and 0 otherwise.
 */
using System;
using System.IO;
using CALTETIX.Softphone.DataMeeting.Common;
using PELSALIA.Rtc.CommunicationDataAccess;
using PELSALIA.Rtc.GenericTableCS;

namespace DataAccessExample
{
    /// <summary>
    /// CommunicationDataAccess の XML 版（または DB 版）で会議を作成し、読み出し、終了して削除する例です。
    /// </summary>
    public class Program
    {
        /// <summary>
        /// 引数: XML ファイルのフォルダ（SLAPMaster.xml を置くフォルダ）、または DB 版を使う -db
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: DataAccessExample.exe <folder> | -db");
                return 2;
            }
            string id = "M001";
            CommunicationDataAccess access = new CommunicationDataAccess();
            bool db = args[0] == "-db";
            // A relative folder is made absolute against the current directory before it is handed
            // to Initialize.
            Check("Initialize", db ? access.Initialize(CommunicationDataAccess.STRAGE_TYPE_DB) : access.Initialize(CommunicationDataAccess.STRAGE_TYPE_XML, Path.GetFullPath(args[0])));
            GenericTable chat = access.GetSLAPMaster("1001");
            Show("GetSLAPMaster 1001", chat);
            // The run stops before any write, because UpdateCommunicationSLAP below needs the
            // SLAPID value from row 0 of this read.
            if (chat.GetRecordCount() == 0)
            {
                Console.WriteLine((db ? "The SLAPMaster table" : "SLAPMaster.xml in " + args[0]) + " lacks SLAPID 1001");
                return 1;
            }
            Check("UpdateCommunicationMaster", access.UpdateCommunicationMaster(id, "Weekly meeting", "20250107100000", "20250107110000", "1"));
            Check("UpdateParticipant user1", access.UpdateParticipant(id, "user1", "Alice"));
            Check("UpdateParticipant user2", access.UpdateParticipant(id, "user2", "Bob"));
            // The SLAPID is taken from the record just read, so the link uses the stored value
            // rather than the literal.
            Check("UpdateCommunicationSLAP", access.UpdateCommunicationSLAP(id, "1", chat.GetRecordValue(0, "SLAPID"), "1", "2"));

            Show("GetCommunicationMaster " + id, access.GetCommunicationMaster(id));
            Show("GetParticipant " + id, access.GetParticipant(id));
            Show("GetCommunicationSLAP " + id, access.GetCommunicationSLAP(id, ""));
            // The two-argument overload is called with a user ID added above and an empty second
            // argument, not with the meeting ID.
            Show("GetCommunicationMaster user2", access.GetCommunicationMaster("user2", ""));

            Check("UpdateCommunicationStatus 2", access.UpdateCommunicationStatus(id, "2"));
            Console.WriteLine("GetCommunicationStatus: " + access.GetCommunicationStatus(id));

            GenericTable definition = access.GetCommunicationInfoXML(id);
            // The definition is expected as text in field 0 of record 0.
            Console.WriteLine("GetCommunicationInfoXML: " + definition.GetRecordValue(0, 0));
            // Items holds objects of several types; each is told apart by a type test, and types
            // not listed are skipped.
            RtcTable table = (RtcTable)SerializableData.Desirialize(definition.GetRecordValue(0, 0), typeof(RtcTable));
            foreach (object item in table.Items)
            {
                if (item is RtcTableCommunicationInfo)
                {
                    RtcTableCommunicationInfo info = (RtcTableCommunicationInfo)item;
                    Console.WriteLine("  RtcTable CommunicationInfo: " + info.CommunicationID + " " + info.CommunicationName + " status " + info.CommunicationStatus);
                }
                else if (item is RtcTableParticipant)
                {
                    RtcTableParticipant participant = (RtcTableParticipant)item;
                    Console.WriteLine("  RtcTable Participant: " + participant.UserID + " " + participant.UserName);
                }
                else if (item is RtcTableCommunicationSLAP)
                {
                    RtcTableCommunicationSLAP slap = (RtcTableCommunicationSLAP)item;
                    Console.WriteLine("  RtcTable CommunicationSLAP: " + slap.InnerSLAPID + " SLAPID " + slap.SLAPID + " channel " + slap.ChannelID);
                }
            }

            Show("GetCommunicationList", access.GetCommunicationList());
            Check("EndCommunication", access.EndCommunication(id));
            // Read again after EndCommunication to show the changed status.
            Console.WriteLine("GetCommunicationStatus: " + access.GetCommunicationStatus(id));
            Check("DeleteCommunicationMaster", access.DeleteCommunicationMaster(id));
            // Listed again after deletion so it can be compared with the earlier list.
            Show("GetCommunicationList", access.GetCommunicationList());
            return 0;
        }

        /// <summary>
        /// 結果コードを表示します（正常時=0）。
        /// </summary>
        private static void Check(string job, int result)
        {
            // X8 prints eight hex digits, negatives as two's complement: -1 prints FFFFFFFF.
            Console.WriteLine(job + ": " + (result == 0 ? "OK" : "error 0x" + result.ToString("X8")));
        }

        /// <summary>
        /// GenericTable のフィールド名とレコードを表示します。
        /// </summary>
        private static void Show(string job, GenericTable table)
        {
            // The status is printed in the same eight-digit hex form as Check, so a failed read
            // still shows its code.
            Console.WriteLine(job + ": status 0x" + table.GetStatus().ToString("X8") + ", " + table.GetRecordCount() + " record(s)");
            if (table.GetFieldCount() > 0)
            {
                Console.WriteLine("  [" + string.Join(", ", table.GetFieldName()) + "]");
            }
            // Each record's values are joined in the same order as the field names printed above.
            for (int row = 0; row < table.GetRecordCount(); row++)
            {
                Console.WriteLine("  " + string.Join(", ", table.GetRecordValue(row)));
            }
        }
    }
}

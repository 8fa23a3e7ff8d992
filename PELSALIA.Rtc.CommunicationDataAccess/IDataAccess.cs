/*
 * Declares the contract DataBaseAccess fulfils: two Initialize overloads returning an int code,
 * and per-table read, XML read, write, delete, create and erase calls, each taking a table name
 * and a GenericTable.
 */
namespace PELSALIA.Rtc.CommunicationDataAccess
{
	/// <summary>
	/// DataAccess のインターフェイスです。
	/// </summary>
	public interface IDataAccess
	{
		int Initialize();
		int Initialize(string xmlFilePath);

		GenericTableCS.GenericTable ReadXML(string tableName, GenericTableCS.GenericTable gt);
		GenericTableCS.GenericTable Read(string tableName, GenericTableCS.GenericTable gt);
		int Write(string tableName, GenericTableCS.GenericTable gt);
		int Delete(string tableName, GenericTableCS.GenericTable gt);
		int Create(string tableName, GenericTableCS.GenericTable gt);
		int Erase(string tableName, GenericTableCS.GenericTable gt);
	}
}

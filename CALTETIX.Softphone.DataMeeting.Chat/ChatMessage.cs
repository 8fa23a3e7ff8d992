/*
 * Serializes ints, strings and byte arrays into an in-memory buffer through a BinaryWriter, in the
 * order they are passed to Add, and hands out the written bytes through SendData; arguments of any
 * other type are skipped.
 */
using System;
using System.IO;

namespace CALTETIX.Softphone.DataMeeting.Chat
{
	public class ChatMessage : IDisposable
	{
		private MemoryStream memoryStream;

		private BinaryWriter binaryWriter;

		public byte[] SendData
		{
			get
			{
				// Returns a new copy of every byte written so far.
				return this.memoryStream.ToArray();
			}
		}

		private byte[] sendData = new byte[0];

		public ChatMessage()
		{
			this.memoryStream = new MemoryStream();
			this.binaryWriter = new BinaryWriter( this.memoryStream );
		}

		~ChatMessage()
		{
			this.Dispose();
		}

		public void Dispose()
		{
 			this.binaryWriter.Close();
			this.memoryStream.Close();
			GC.SuppressFinalize(this);
		}

		public void Add( params object[] appends )
		{
			foreach( object add in appends )
			{
				if( add is int )
				{
					// INT型の場合
					this.binaryWriter.Write( (int)add );
				}
				else if( add is string )
				{
					// String型の場合
					this.binaryWriter.Write( (string)add );
				}
				else if( add is byte[] )
				{
					// Byte配列型の場合
					byte[] buffer = (byte[])add;
					// The array is written as raw bytes with no length prefix, unlike strings, so
					// a reader must already know its size.
					this.binaryWriter.Write( buffer, 0, buffer.Length);
				}
			}

		}
	}
}

using System;
using System.IO;

namespace Dravobex.ContentCentral.ContentDirector.Domain.Repositories
{
	/// <summary>
	/// Stores the record of each local document (and its data) under the user id and the server
	/// document's major version id; a record's storage name gives both ids back.
	/// </summary>
	public interface ILocalDocumentPersistor
	{
		LocalDocument Load(Guid userId, Guid documentMajorId);
		bool Save(LocalDocument localDoc, Stream data);
		void Delete(LocalDocument localDoc);
		void GetId(string infoFilePath, out Guid userId, out Guid documentMajorId);
		bool TryGetId(string infoFilePath, out Guid userId, out Guid documentMajorId);
	}
}

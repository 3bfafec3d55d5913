using System;
using System.IO;

namespace Dravobex.ContentCentral.ContentDirector.Domain.Repositories
{
	/// <summary>
	/// The documents checked out for local editing, with their files.
	/// </summary>
	public interface ILocalDocumentRepository
	{
		LocalDocument[] LoadAll();
		LocalDocument Load(Guid userId, Guid documentMajorId);
		LocalDocument Add(string serverBaseUrl, Guid userId, Guid documentId, Guid documentMajorId, string serverFileName, Stream data);
		bool Save(LocalDocument localDoc, Stream data);
		void Delete(Guid userId, Guid documentMajorId);
		void PrepareToMoveEntireRepository(string newPath);
		void MoveEntireRepository();
	}
}

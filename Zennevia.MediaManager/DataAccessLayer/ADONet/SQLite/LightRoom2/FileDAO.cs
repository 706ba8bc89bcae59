/*
 * Reads the image file names recorded for one folder from the database held in _db and turns each
 * into a shell file under that folder's absolute path, with an optional filter. The one-argument
 * GetFiles forwards with no filter. The other builds a join query, binds the folder id through the
 * database's parameter factory and loads the rows with GetDataTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data;
using System.IO;
using Zennevia.IO;
using Zennevia.MediaManager.IO.Shell;

namespace Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoom2
{
	public class FileDAO : IFileDAO
	{
		#region Fields

		protected IDatabase _db;

		#endregion

		#region Constructor

		public FileDAO(IDatabase db)
		{
			this._db = db;
		}

		#endregion

		#region Methods

		public IEnumerable<IShellFile> GetFiles(IShellFolder folder)
		{
			return this.GetFiles(folder, null);
		}

		public IEnumerable<IShellFile> GetFiles(IShellFolder folder, Predicate<IShellFile> filter)
		{
			StringBuilder query = new StringBuilder();

			// A null filter is swapped for one that accepts every file, so callers may pass null
			// to get all files.
			if (filter == null)
			{
				filter = delegate(IShellFile file) { return true; };
			}

			query.Append(" SELECT ai.stackParent_fileName, ai.rating, ai.captureTime, ai.copyCreationTime");
			query.Append(" FROM Adobe_images ai INNER JOIN AgLibraryFile alf ON ai.rootFile=alf.id_local");
			query.Append(" WHERE alf.folder=@id");

			DataTable dt;
			DbParameter param;

			param = _db.Factory.CreateParameter();
			param.DbType = DbType.String;
			param.ParameterName = "id";
			// The folder id is bound to @id as a string parameter instead of being written into
			// the SQL text.
			param.Value = folder.Id;

			// Each row's name is appended straight to folder.AbsolutePath, so a folder path
			// C:\Pics\ and name a.jpg give C:\Pics\a.jpg.
			dt = _db.GetDataTable(query.ToString(), new List<DbParameter>() { param });

			// Rows are fetched now, but shell files are built and filtered only when the result is
			// enumerated, and again on each enumeration.
			return (from file in dt.Rows.Cast<DataRow>()
				  let name = file["stackParent_fileName"].ToString()
				  select ShellFactory.Factory.CreateFile(folder.AbsolutePath + name) into newFile
				  where filter(newFile)
				  select newFile);
		}

		#endregion
	}
}

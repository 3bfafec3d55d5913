/*
 * Describes one place in the folder browser, a catalog root or a folder inside a catalog, and
 * carries it between requests as one encrypted string. FolderInfoEncrypted joins path, the two
 * root flags, catalog id, catalog name and depth with '|' and encrypts them; CreateFromEncrypted
 * decrypts and splits them in the same order. FolderInfoHierarchy is a case-insensitive dictionary
 * of these objects with a lazily created nested children dictionary.
 */
using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.IO;
using Dravobex.NetExt.Security.Cryptography;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
	public class FolderInfo
	{
		/// <summary>
		/// Fixed key material shared by encryption and decryption, so any instance can read strings
		/// made by FolderInfoEncrypted.
		/// </summary>
		private const string passPhrase = "{PASS-PHRASE-PLACEHOLDER}";
		private const string initVector = "IV-PLACEHOLDER16";

		private int _folderDepth;
		private string _catalogName = "";
		private Guid _catalogId = Guid.Empty;
		/// <summary>
		/// A new instance defaults to catalog root and folder root with an empty path.
		/// </summary>
		private bool _isCatalogRoot = true;
		private bool _isFolderRoot = true;
		private string _fullPath = "";

		private FolderInfo() { }

		private FolderInfo(string encryptedFolderInfo)
		{
			SetFromEncrypted(encryptedFolderInfo);
		}

		public static FolderInfo CreateFromEncrypted(string encryptedFolderInfo)
		{
			FolderInfo toReturn = new FolderInfo(encryptedFolderInfo);
			return toReturn;
		}

		public static FolderInfo CreateFromNotEncrypted(string catalogName, Guid catalogId, bool isCatalogRoot, bool isFolderRoot, string folderPath, int folderDepth)
		{
			FolderInfo toReturn = new FolderInfo();

			toReturn.CatalogName = catalogName;
			toReturn.CatalogId = catalogId;
			toReturn.IsCatalogRoot = isCatalogRoot;
			toReturn.IsFolderRoot = isFolderRoot;
			toReturn.FullPath = folderPath;
			toReturn.FolderDepth = folderDepth;

			return toReturn;
		}

		public string CatalogName
		{
			get
			{
				return _catalogName;
			}
			set
			{
				_catalogName = value;
			}
		}

		public Guid CatalogId
		{
			get
			{
				return _catalogId;
			}
			set
			{
				_catalogId = value;
			}
		}

		public bool IsCatalogRoot
		{
			get
			{
				return _isCatalogRoot;
			}
			set
			{
				_isCatalogRoot = value;
			}
		}

		public bool IsFolderRoot
		{
			get
			{
				return _isFolderRoot;
			}
			set
			{
				_isFolderRoot = value;
			}
		}

		public string FullPath
		{
			get
			{
				return _fullPath;
			}
			set
			{
				// null becomes empty, and a non-empty path always gets a trailing backslash, e.g.
				// C:\Docs becomes C:\Docs\; the presenters' path trimming relies on it.
				_fullPath = value == null ? "" : value;
				if (!String.IsNullOrEmpty(_fullPath) && !_fullPath.EndsWith(@"\", StringComparison.InvariantCulture))
				{
					_fullPath += @"\";
				}
			}
		}

		public int FolderDepth
		{
			get
			{
				return _folderDepth;
			}
			set
			{
				_folderDepth = value;
			}
		}

		public string LastFolder
		{
			get
			{
				// Derived from FullPath on every read, splitting on backslash.
				return PathUtility.GetLastFolderOrFile(this.FullPath, @"\");
			}
		}

		public string FolderInfoEncrypted
		{
			get
			{
				// Field order must match the indices in SetFromEncrypted; decoding splits on '|',
				// so none of these fields may contain one.
				string data = this.FullPath + "|" + (this.IsCatalogRoot ? "1" : "0") + "|" + (this.IsFolderRoot ? "1" : "0") + "|" + this.CatalogId.ToString() + "|" + this.CatalogName + "|" + this.FolderDepth.ToString();

				return Dravobex.NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickEncrypt(data, passPhrase, initVector);
			}
		}

		private void SetFromEncrypted(string encryptedFolderInfo)
		{
			string folderInfo = Dravobex.NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickDecrypt(encryptedFolderInfo, passPhrase, initVector);
			// Splitting into at most 6 parts leaves any extra '|' in the depth field, where
			// int.Parse throws; fewer than 6 parts throws IndexOutOfRangeException.
			string[] parts = folderInfo.Split(new char[] { '|' }, 6);

			// Going through the property re-applies the trailing backslash.
			this.FullPath = parts[0];
			this.IsCatalogRoot = parts[1] == "1";
			this.IsFolderRoot = parts[2] == "1";
			this.CatalogId = new Guid(parts[3]);
			this.CatalogName = parts[4];
			this.FolderDepth = int.Parse(parts[5]);
		}
	}

	public class FolderInfoHierarchy : Dictionary<string, FolderInfo>
	{
		/// <summary>
		/// Defaults to a capacity of 2.
		/// </summary>
		public FolderInfoHierarchy() : this(2)
		{
		}

		/// <summary>
		/// Keys compare case-insensitively under the invariant culture.
		/// </summary>
		public FolderInfoHierarchy(int capacity) : base(capacity, StringComparer.InvariantCultureIgnoreCase) { }

		private bool _childrenCollectionCreated = false;
		private FolderInfoHierarchy _children;
		public FolderInfoHierarchy Children
		{
			get
			{
				if (_childrenCollectionCreated)
				{
					return _children;
				}
				// The first read creates an empty child dictionary and marks it created.
				_childrenCollectionCreated = true;
				return _children = new FolderInfoHierarchy() { };
			}
			set
			{
				_children = value;
			}
		}
	}
}

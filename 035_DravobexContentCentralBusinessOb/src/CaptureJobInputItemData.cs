/*
 * A single row of binary item data tied to a capture job input item. New rows start with an empty
 * byte array, and ItemDataToFile writes those bytes to disk. UpToCaptureJobInputItem lazily loads
 * the parent on this row's connection and registers it through SetPreSave. ApplyPreSaveKeys later
 * copies the parent's Id into CaptureJobInputItemId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.UI;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureJobInputItemData : esCaptureJobInputItemData
	{
  	#region Overrides
    public override void AddNew()
    {
      base.AddNew();
      // Starts ItemData as an empty array rather than null, so a new row has zero-length data.
      this.ItemData = new byte[0];
    }
    #endregion

    #region Custom Methods
    /// <summary>
    /// With overwrite true, FileMode.Create truncates an existing file; with false, CreateNew
    /// throws an IOException if the file exists. FileShare.Read lets other readers open the file
    /// during the write.
    /// </summary>
    public void ItemDataToFile(string filePath, bool overwrite)
    {
      System.IO.FileMode mode = overwrite ? System.IO.FileMode.Create : System.IO.FileMode.CreateNew;

      using (System.IO.FileStream fs = new System.IO.FileStream(filePath, mode, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
      using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs))
      {
        bw.Write(this.ItemData);
        bw.Flush();
        bw.Close();
      }
    }
    #endregion
		#region UpToCaptureJobInputItemById - Many To One
		/// <summary>
		/// Many to One
		/// </summary>
		[XmlIgnore]
		public CaptureJobInputItem UpToCaptureJobInputItem
		{
			get
			{
				// Loads only once, and only when a foreign key is set; the query matches the
				// parent's Id to this row's CaptureJobInputItemId.
				if(this._UpToCaptureJobInputItem == null && CaptureJobInputItemId != null)
				{
					this._UpToCaptureJobInputItem = new CaptureJobInputItem();
					this._UpToCaptureJobInputItem.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCaptureJobInputItem", this._UpToCaptureJobInputItem);
					this._UpToCaptureJobInputItem.Query.Where(this._UpToCaptureJobInputItem.Query.Id == this.CaptureJobInputItemId);
					this._UpToCaptureJobInputItem.Query.Load();								
				}
				return this._UpToCaptureJobInputItem;
			}
			
			set
			{
				// Dropping the old pre-save registration first keeps a replaced or cleared parent
				// from being applied at save time.
				this.RemovePreSave("UpToCaptureJobInputItem");
				
				if(value == null)
				{
					this._UpToCaptureJobInputItem = null;
				}
				else 
				{
					this._UpToCaptureJobInputItem = value;
					this.SetPreSave("UpToCaptureJobInputItem", this._UpToCaptureJobInputItem);
				}
				this.OnPropertyChanged("UpToCaptureJobInputItem");
			}
		}
		#endregion

		#region Protected Methods		
		
		/// <summary>
		/// No child collections are exposed, so the list is empty.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		     
		protected override void ApplyPreSaveKeys()
		{
			// Skipped for deleted rows; otherwise an assigned parent's Id overwrites the foreign
			// key.
			if (!this.es.IsDeleted && this._UpToCaptureJobInputItem != null)
			{
				this.CaptureJobInputItemId = this._UpToCaptureJobInputItem.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{		
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion
		
	  #region Constructor
    public CaptureJobInputItemData() : base()
		{
    }
 
    public CaptureJobInputItemData(DataRow row) : base(row)
		{
 		}
    #endregion
    
    #region Protected Methods
    protected override IMetadata Meta
    {
      get { return CaptureJobInputItemDataMetadata.Meta(); }
    }

    protected override esCaptureJobInputItemDataQuery GetDynamicQuery()
    {
      if (this.query == null)
      {
        this.query = new CaptureJobInputItemDataQuery();
        this.InitQuery(query);
      }
      return this.query;
    }
    #endregion

    private CaptureJobInputItem _UpToCaptureJobInputItem;

    [BrowsableAttribute(false)]
    public CaptureJobInputItemDataQuery Query
    {
      get
      {
        if(this.query == null)
        {
          this.query = new CaptureJobInputItemDataQuery();
          this.InitQuery(query);
        }
				
        return this.query;
      }
    }

    public void QueryReset()
		{
			this.query = null;
		}

    public bool Load(CaptureJobInputItemDataQuery query)
    {
      this.query = query;
      this.InitQuery(this.query);
      return this.Query.Load();
    }

    private CaptureJobInputItemDataQuery query;
	}
}

/*
 * Entity for a product version row holding the latest and minimum versions, each split into major,
 * minor, build and revision. New rows start for the ContentDirector product with all eight numbers
 * at zero. The product name is stored as text and exposed as an enum, and LoadByProduct fetches a
 * single row per product.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
	public class ProductVersion : esProductVersion
	{
        /// <summary>
        /// Defaults are set after base.AddNew so they land on the newly added row.
        /// </summary>
        public override void AddNew() {
            base.AddNew();
            this.Product = Dravobex.ContentCentral.BusinessObjects.Product.ContentDirector.ToString();
            this.LatestMajor = 0;
            this.LatestMinor = 0;
            this.LatestBuild = 0;
            this.LatestRevision = 0;
            this.MinimumMajor = 0;
            this.MinimumMinor = 0;
            this.MinimumBuild = 0;
            this.MinimumRevision = 0;
        }

        /// <summary>
        /// The setter stores the enum member name as text; the getter converts back through the
        /// ToEnum extension.
        /// </summary>
        public Product ProductEnum {
            get {
                return this.Product.ToEnum<Product>(true);
            }
            set {
                this.Product = value.ToString();
            }
        }

        /// <summary>
        /// Picks the row with the highest Id for the product. Example: rows with Ids 3 and 7 for
        /// the same product load only 7. Returns false when the product has no row. The filter is
        /// added to the cached Query, so later loads through it keep this filter.
        /// </summary>
        public bool LoadByProduct(Product product) {
            var qry = this.Query;
            qry
                .Where(qry.Product == product.ToString())
                .OrderBy(qry.Id.Descending)
                .es.Top = 1;
            return qry.Load();
        }

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		protected override void ApplyPreSaveKeys()
		{
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

		public ProductVersion()
		{
		}

		public ProductVersion(DataRow row)
			: base(row)
		{
		}
		#region Protected Properties
		protected override IMetadata Meta
		{
			get { return ProductVersionMetadata.Meta(); }
		}
		#endregion
		
		private ProductVersionQuery query;
		protected override esProductVersionQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ProductVersionQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public ProductVersionQuery Query	{	get	{
	if (this.query == null)	{
		this.query = new ProductVersionQuery();				this.InitQuery(query);
			}			return this.query;
		}
	}
		
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ProductVersionQuery query)
		{
		
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}

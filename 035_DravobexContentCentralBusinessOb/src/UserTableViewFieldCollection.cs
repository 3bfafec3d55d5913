/*
 * Loads, rewrites and applies a user's saved table-view column settings. LoadCustom reads one
 * user's rows sorted by FieldOrder. UpdateFields reconciles those rows with a new ordered field
 * list, saves, and returns a freshly loaded copy. ApplyUserFieldSettings drops grid columns the
 * user disabled, applies saved widths, and orders the rest with FieldSortComparer, which loads the
 * same rows into a case-insensitive dictionary and puts saved fields, by FieldOrder, ahead of
 * unsaved ones. ResolveSpecialResultsFieldName maps a few built-in column names to starred names
 * before lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("UserTableViewFieldCollection")]
    public class UserTableViewFieldCollection : esUserTableViewFieldCollection, System.Collections.Generic.IEnumerable<UserTableViewField>
    {
        public bool LoadCustom(System.Guid userId)
        {
            // Built fresh on each call rather than from Query, so conditions left on the
            // collection's shared query do not carry over; Load then makes this the shared query.
            var query = new UserTableViewFieldQuery( "[utvf]" );
            query.Select( query );
            query.Where( query.UserId == userId );
            query.OrderBy( query.FieldOrder.Ascending );
            return this.Load( query );
        }
        
        public static UserTableViewFieldCollection UpdateFields( Guid userId, String[] docTypeFieldNamesInOrder,
        	Boolean[] fieldEnabledStateInOrder, Int32?[] columnWidthsInOrder, Boolean keepExisting )
        {
			var utvfs = new UserTableViewFieldCollection();
			// A user with no saved rows starts with an empty collection here.
			utvfs.LoadCustom( userId );
			
			// Invariant culture, ignoring case, so 'Title' and 'TITLE' count as the same field in
			// every match below.
			var stringComparison = FieldSortComparer<object>.GetFieldNameStringComparison();
			
			var specFields = new List<string>( docTypeFieldNamesInOrder );
			var removedFields = new List<UserTableViewField>();
			foreach( var field in utvfs )
			{
				// Example: with saved rows A and X and names [A, B], A is matched and removed from
				// specFields, X is unmatched, and B is left to be added as a new row.
				var existingSpecField = specFields.FirstOrDefault(
					x => String.Equals( x, field.FieldName, stringComparison ) );
				if( !string.IsNullOrEmpty( existingSpecField ) )
				{
					//	This field is already a recognized field - leave it alone.
					specFields.Remove( existingSpecField );
				}
				else
				{
					//	But it's okay for a user to have their own custom fields from
					//	the Add/Edit Catalog dialog that the currently selected
					//	document type doesn't have, so flag it for removal if though.
					
					if( !keepExisting )
					{
						// Gathered here and marked after the loop instead of while utvfs is being
						// enumerated; with keepExisting true, unmatched rows are kept as they are.
						removedFields.Add( field );
					}
				}
			}
			
			//	Remove user fields no longer available in the current
			//	document type and selected catalog.
			foreach( var removedField in removedFields )
			{
				// MarkAsDeleted only flags the row; the database delete happens at Save below.
				removedField.MarkAsDeleted();
			}
			
			//	Add any fields of the current document type that the current
			//	selected catalog doesn't have.
			foreach( var docTypeFieldName in specFields )
			{
				// A new row gets only name and user here; enabled state, width and order are set
				// in the next loop.
				var field = utvfs.AddNew();
				field.FieldName = docTypeFieldName;
				field.UserId = userId;
			}
			
			var fieldOrder = 0;
			
			//	Finally, set the enabled/order/width fields of the full field list.
			foreach( var fieldName in docTypeFieldNamesInOrder )
			{
				// First finds a row for every name, because each was either matched or just added.
				// The three arrays are read in parallel, so the flag and width arrays must be at
				// least as long as the name array. Example: names [A, B] give A index 0 and
				// FieldOrder 1, and B index 1 and FieldOrder 2.
				var field = utvfs.First( x => String.Equals( x.FieldName, fieldName, stringComparison ) );
				field.FieldEnabled = fieldEnabledStateInOrder[ fieldOrder ];
				field.FieldWidth = columnWidthsInOrder[ fieldOrder ];
				field.FieldOrder = ++fieldOrder;
			}
			
			//	Save and reload fresh.
			utvfs.Save();
			// A new collection and query are used, so the returned rows show what was saved,
			// ordered by FieldOrder, including any unmatched rows kept by keepExisting.
			var resultsList = new UserTableViewFieldCollection();
			resultsList.LoadCustom( userId );
			return resultsList;
        }
        
        public static GridColumn.ColumnInfo[] ApplyUserFieldSettings( Guid userId, Boolean isAnApprovalQueue,
        	IEnumerable< GridColumn.ColumnInfo > columns, GridColumn.ColumnInfoCollection areaSpecificColumns )
        {
        	var unorderedDisabledFields = new List< GridColumn.ColumnInfo >();
            var unorderedEnabledFields = new List< GridColumn.ColumnInfo >();
            var unorderedAreaSpecificMenuItems = new HashSet< string >();
            
            // Original keys of the area-specific columns; an incoming column with one of these
            // keys is taken out of the normal ordering.
            var areaSpecificColumnOriginalKeys = new HashSet< string >( areaSpecificColumns.Items.Select( x => x.Key ) );
            
			// Non-DocType columns are looked up by Key and DocType columns by OriginalKey; the
			// comparer resolves starred names on top of that and falls back to LocalizedHeader.
			// Its constructor loads the user's saved rows, which also serve below as utvfsByName.
			var comparer = new FieldSortComparer< GridColumn.ColumnInfo >( userId, isAnApprovalQueue,
				x => ( x.FieldTypeEnum != GridColumn.TypeOfField.DocType
					? x.Key
					: x.OriginalKey ),
				x => x.LocalizedHeader );
            var utvfsByName = comparer.UserTableViewFieldsByName;
            
            // Pre-sorting by resolved name fixes the order kept when the user has no saved rows
            // and the comparer sort below is skipped.
            foreach( var column in columns.OrderBy(
                x => UserTableViewFieldCollection.ResolveSpecialResultsFieldName( x.OriginalKey, isAnApprovalQueue ) ) )
            {
            	if( areaSpecificColumnOriginalKeys.Contains( column.OriginalKey ) )
            	{
            		unorderedAreaSpecificMenuItems.Add( column.Key );
            		continue;
            	}
            	
            	// Only DocType columns have their OriginalKey resolved to a starred name; other
            	// types are looked up by their Key as is.
            	var targetField = ( column.FieldTypeEnum != GridColumn.TypeOfField.DocType
					? column.Key
					: ResolveSpecialResultsFieldName( column.OriginalKey, isAnApprovalQueue ) );
				
                UserTableViewField utvf;
                var hasUtvf = utvfsByName.TryGetValue( targetField, out utvf );

                if( hasUtvf )
                {
                    // A saved row with FieldEnabled false drops the column from the result
                    // entirely.
                    if( !utvf.FieldEnabled.Value )
                    {
                        //	The fieldname is in the list of disabled items
                        //	so don't add it anywhere.
                        continue;
                    }
                }

                if( hasUtvf )
                {
                    //	The fieldname is in the list of enabled items
                    //	so apply its saved width.
                    column.Width = utvf.FieldWidth;
                }

                //	System fields are collected separately from the others.
                if( column.SystemFieldId.HasValue )
                {
                    // Columns with a SystemFieldId go to unorderedEnabledFields and all others to
                    // unorderedDisabledFields; both lists hold only columns that passed the
                    // disabled check.
                    unorderedEnabledFields.Add( column );
                }
                else
                {
	                unorderedDisabledFields.Add( column );
                }
            }
            
            //	Re-add any new system columns to the beginning of the list.
            unorderedDisabledFields.InsertRange( 0, unorderedEnabledFields );
            
            // With no saved rows every comparison would fall back to headers, so the sort is
            // skipped and the pre-sorted order with system columns first is kept.
            if( utvfsByName.Count > 0 )
            {
				unorderedDisabledFields.Sort( comparer );
            }
            
            //	Prepend the area-specific menu items to the top of the list.
            unorderedDisabledFields.InsertRange( 0, areaSpecificColumns.Items.Where(
                    x => unorderedAreaSpecificMenuItems.Contains( x.Key ) ) );
            
            // Area-specific columns come first, in their order within areaSpecificColumns.Items
            // and only if present among the input columns; saved settings never filter or reorder
            // them.
            return unorderedDisabledFields.ToArray();
        }
        
        private static String ResolveSpecialResultsFieldName( String fieldName, Boolean isAnApprovalQueue )
        {
        	// Matching is case-sensitive and any other name passes through unchanged. Example:
        	// 'Name' becomes '*DocName' in an approval queue and stays 'Name' elsewhere, while
        	// 'Document' becomes '*DocName' only outside one.
        	switch( fieldName )
			{
				case "Name":
					if( isAnApprovalQueue )
					{
						fieldName = "*DocName";
					}
					break;
				case "Document":
					if( !isAnApprovalQueue )
					{
						fieldName = "*DocName";
					}
					break;
				case "Catalog":
					fieldName = "*Catalog";
					break;
				case "DocumentType":
					fieldName = "*DocType";
					break;
			}
			
			return fieldName;
        }
    	
    	public UserTableViewFieldCollection () : base() { }

        public static implicit operator List<UserTableViewField> ( UserTableViewFieldCollection coll )
        {
            var list = new List<UserTableViewField>();

            foreach (UserTableViewField emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }

	    /// <summary>
	    /// Gets the Meta Data for this collection.
	    /// </summary>
	    override protected IMetadata Meta
	    {
		    get { return UserTableViewFieldMetadata.Meta();	}
	    }

	    /// <summary>
	    /// Initializes a dynamic query for this collection.
	    /// </summary>
	    /// <returns>esDynamicQuery</returns>
	    override protected esDynamicQuery GetDynamicQuery()
	    {
		    if (this.query == null)
		    {
			    this.query = new UserTableViewFieldQuery();
			    this.InitQuery(this.query);
		    }
		    return this.query;
	    }

	    /// <summary>
	    /// CreateEntityForCollection
	    /// </summary>
	    /// <param name="row">DataRow</param>
	    /// <returns>esEntity</returns>
	    override protected esEntity CreateEntityForCollection(DataRow row)
	    {
		    return new UserTableViewField(row);
	    }

	    /// <summary>
	    /// Creates a UserTableViewField Entity object for the collection
	    /// </summary>
	    /// <returns>esEntity</returns>
	    override protected esEntity CreateEntity()
	    {
		    return new UserTableViewField();
	    }

        #region Query Logic

		private UserTableViewFieldQuery query;

        [BrowsableAttribute(false)]
        public UserTableViewFieldQuery Query
	    {
		    get
		    {
			    if (this.query == null)
			    {
				    this.query = new UserTableViewFieldQuery();
				    this.InitQuery(this.query);
			    }

			    return this.query;
		    }
	    }

	    public void QueryReset()
	    {
		    this.query = null;
	    }

	    public bool Load(UserTableViewFieldQuery query)
	    {
		    this.query = query;
		    this.InitQuery(this.query);
		    return this.Query.Load();
	    }
        #endregion

	    /// <summary>
	    /// Append a new Entity to the Collection
	    /// </summary>
	    /// <returns></returns>
        public new UserTableViewField AddNew()
        {
            UserTableViewField entity = base.AddNewEntity() as UserTableViewField;

            return entity;
        }

	    /// <summary>
	    /// Loads the collection via a full table scan
	    /// </summary>
	    /// <returns></returns>
	    public new UserTableViewField FindByPrimaryKey(String fieldName, System.Guid userId)
	    {
		    return base.FindByPrimaryKey(fieldName, userId) as UserTableViewField;
	    }

        IEnumerator<UserTableViewField> System.Collections.Generic.IEnumerable<UserTableViewField>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;

            System.Collections.IEnumerator baseEnumerator = enumer.GetEnumerator();

            while (baseEnumerator.MoveNext())
            {
                yield return baseEnumerator.Current as UserTableViewField;
            }
        }

        /// <summary>
        /// Orders items by the user's saved FieldOrder: two items with saved rows compare by
        /// FieldOrder, an item with a saved row comes before one without, and two unsaved items
        /// compare by display name. Names are resolved through ResolveSpecialResultsFieldName and
        /// looked up ignoring case.
        /// </summary>
        public class FieldSortComparer<T> : Comparer<T>
        {
	        public FieldSortComparer( Guid userId, Boolean isAnApprovalQueue,
	        	Func<T, String> fieldNameGetter, Func<T, String> displayNameGetter )
	        {
	        	this._isAnApprovalQueue = isAnApprovalQueue;
	        	this._fieldNameGetter = fieldNameGetter;
	        	this._displayNameGetter = displayNameGetter;
	        	
                var utvfList = new UserTableViewFieldCollection();
				// If LoadCustom returns false, an empty dictionary with the same comparer is used.
				// Field names must be unique ignoring case, because ToDictionary throws on a
				// duplicate key.
				this._utvfsByName = utvfList.LoadCustom( userId ) ?
					utvfList.ToDictionary(
						x => x.FieldName,
						StringComparer.InvariantCultureIgnoreCase ) :
					new Dictionary< String, UserTableViewField >( StringComparer.InvariantCultureIgnoreCase );
	        }
	        
	        public override Int32 Compare(T x, T y)
	        {
                var fieldNameX = UserTableViewFieldCollection.ResolveSpecialResultsFieldName(
                	this._fieldNameGetter.Invoke( x ), this._isAnApprovalQueue );
				var fieldNameY = UserTableViewFieldCollection.ResolveSpecialResultsFieldName(
                	this._fieldNameGetter.Invoke( y ), this._isAnApprovalQueue );
                
                UserTableViewField utvfX, utvfY;
                // The single & evaluates both lookups, so utvfX and utvfY are both set, to null
                // when missing, before the branches below test them.
                if( this._utvfsByName.TryGetValue( fieldNameX, out utvfX ) &
                    this._utvfsByName.TryGetValue( fieldNameY, out utvfY ) )
                {
                    return utvfX.FieldOrder.Value.CompareTo( utvfY.FieldOrder.Value );
                }
                else if( utvfX == null && utvfY == null )
                {
                    // Both unsaved: display names are compared with String.CompareTo, which is
                    // culture-sensitive.
                    return this._displayNameGetter.Invoke( x ).CompareTo( this._displayNameGetter.Invoke( y ) );
                }
                else if( utvfY == null )
                {
                    // Only x has a saved row, so x sorts first. Example: x saved with FieldOrder 3
                    // and y unsaved gives -1.
                    return -1;
                }
                else
                {
                    return 1;
                }
	        }
	        
	        /// <summary>
	        /// Private, so every instance comes from the public constructor with its delegates and
	        /// dictionary set.
	        /// </summary>
	        private FieldSortComparer()
	        {
	        }
	        
	        #region Class Extension Stuff
	        
	        public static StringComparison GetFieldNameStringComparison()
	        {
	        	// Matches the dictionary's InvariantCultureIgnoreCase comparer, so UpdateFields
	        	// compares names the same way the lookups here do.
	        	return StringComparison.InvariantCultureIgnoreCase;
	        }
	        
	        public IReadOnlyDictionary< String, UserTableViewField > UserTableViewFieldsByName
	        {
	        	// Read-only view; ApplyUserFieldSettings uses it so the rows are not loaded a
	        	// second time.
	        	get { return this._utvfsByName; }
	        }
	        
	        #endregion
	        
	        #region Instance Members
	        
	        private Boolean _isAnApprovalQueue;
	        
	        private Func< T, String > _fieldNameGetter;
	        private Func< T, String > _displayNameGetter;
	        
	        private Dictionary< String, UserTableViewField > _utvfsByName;
	        
	        #endregion
        }
    }
}

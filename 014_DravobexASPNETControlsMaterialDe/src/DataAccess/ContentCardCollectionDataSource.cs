/*
 * Defines an abstract, paged source of content cards. A subclass returns one page of cards along
 * with document and folder counts in a CountInfo, and reports total files and folders; the base
 * class adds those two totals to decide whether a page is the last one.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using System;
using System.Collections.Generic;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
    public abstract class ContentCardCollectionDataSource
    {
        public struct CountInfo
        {
            private Int32 _documents;
            private Int32 _folders;
            public Int32 Documents
            {
                get
                {
                    return _documents;
                }
                set
                {
                    _documents = value;
                }
            }
            public Int32 Folders
            {
                get
                {
                    return _folders;
                }
                set
                {
                    _folders = value;
                }
            }
            public CountInfo(Int32 documents, Int32 folders)
            {
                this._documents = documents;
                this._folders = folders;
            }
        }
        public abstract List<ContentCard> GetContentCardsByPage(Int32 pageNumber, Int32 pageSize, out CountInfo countInfo);
        public Boolean PageIsEndOfData(Int32 pageNumber, Int32 pageSize)
        {
            // Pages count from zero, so a page ends at index (pageNumber + 1) * pageSize. For
            // example, page 2 of size 10 ends at 30, which is at or past 25 total items, so it is
            // the last page.
            return (((pageNumber * pageSize) + pageSize) >= (GetTotalFolders() + GetTotalFiles()));
        }
        public abstract void DataBind();
        public abstract Int32 GetTotalFiles();
        public abstract Int32 GetTotalFolders();
    }
}

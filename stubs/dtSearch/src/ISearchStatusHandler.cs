// Stand-in for dtSearch.Engine.ISearchStatusHandler: callbacks a SearchJob makes while it runs.
namespace dtSearch.Engine
{
    public interface ISearchStatusHandler
    {
        void OnFound(SearchResultsItem item);
        void OnSearchingIndex(string index);
        void OnSearchingFile(string file);
        AbortValue CheckForAbort();
    }
}

// Stand-in for dtSearch.Engine.JobErrorInfo: the errors a job met, by index.
using System.Collections.Generic;

namespace dtSearch.Engine
{
    public class JobErrorInfo
    {
        private readonly List<KeyValuePair<int, string>> errors = new List<KeyValuePair<int, string>>();

        public int Count
        {
            get { return errors.Count; }
        }

        public int Code(int index)
        {
            return errors[index].Key;
        }

        internal void Add(ErrorCodes code, string message)
        {
            errors.Add(new KeyValuePair<int, string>((int)code, message));
        }

        internal void Clear()
        {
            errors.Clear();
        }
    }
}

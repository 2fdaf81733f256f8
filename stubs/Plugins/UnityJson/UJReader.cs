// Stand-in for UnityJson's UJReader: the text that UJDocument.Create reads.
using System.IO;

namespace UnityJson
{
    public class UJReader
    {
        internal readonly TextReader Text;

        public UJReader(TextReader text)
        {
            Text = text;
        }
    }
}

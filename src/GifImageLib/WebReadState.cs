/*
 * Groups a web request, two streams and a byte buffer in one object.
 */
using System.Net;
using System.IO;

namespace GifImageLib
{
    internal class WebReadState
    {
        public WebRequest webRequest;
        public MemoryStream memoryStream;
        public Stream readStream;
        public byte[] buffer;
    }
}

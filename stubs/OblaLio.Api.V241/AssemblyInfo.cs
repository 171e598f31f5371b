// Stand-in for the CAD host: the host program and the tests reach the API's internals.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("OblaLio.Host")]
[assembly: InternalsVisibleTo("OblaLio.Tests")]

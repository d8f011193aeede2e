// The stand-ins' assembly: what only a test may call (the store's paying answer) is internal to it and the tests.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

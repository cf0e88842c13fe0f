/* The host and the tests read the stand-ins' kept state (particles, animator, audio, banner). */
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Host")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

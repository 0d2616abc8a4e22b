using System.Runtime.CompilerServices;

// The tests check the sheet-size rules that the framing tools call from inside the assembly.
[assembly: InternalsVisibleTo("SybeMex.Tests")]

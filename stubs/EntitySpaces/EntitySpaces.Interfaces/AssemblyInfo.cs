// Stand-in for EntitySpaces.Interfaces: lets the SQL text builder read the query model it renders.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EntitySpaces.DynamicQuery")]
[assembly: InternalsVisibleTo("EntitySpaces.Core")]

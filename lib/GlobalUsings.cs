// The shared model is named both MyFamily.Shared.* and TaldaTor.Shared.* in the sources; it is declared once, as TaldaTor.
global using MyFamily = TaldaTor;

namespace TaldaTor.Shared { }

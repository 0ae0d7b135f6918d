// The shared model is named both MyFamily.Shared.* and TaldaTor.Shared.* in the sources; it is declared once, as TaldaTor.
global using MyFamily = TaldaTor;
// Some files name the sorted-list namespace as SortedList.FilterMode from FTM.Data.Sort.
global using SortedList = FTM.Shared.SortedList;
// FtmPlaceManager catches DataObjectProvider.ObjectNotFoundException / DataIsNotAvailableException from FTM.Data.
global using DataObjectProvider = FTM.Data.DF.DataObjectProvider;

namespace TaldaTor.Shared { }

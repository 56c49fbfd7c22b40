/*
 * Declares a delegate that takes a list of scan records plus extra data and returns a ReturnMsg.
 */
using Entities;
using System.Collections.Generic;

namespace FENBEVIA.View.Vo
{
    public delegate ReturnMsg ScanTypeItemUploadAction(List<ScanDataClass> list, object data);
}

/*
 * A Revit external command that hands its command data to a WallNamingManager and returns the
 * result of that object's Naming call. Manual transaction mode means the naming code opens and
 * commits its own transactions.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace WallNaming
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
	[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
	public class CmdWallNamingManagement : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            try
            {
                // A null cmdData throws here. The catch below then reports it as Failed, with the
                // exception text as the message.
                if (cmdData == null) throw new ArgumentNullException("cmdData");
                WallNamingManager wallNamingManager = new WallNamingManager(cmdData);
                Result result = wallNamingManager.Naming(ref msg);
                // A Cancelled or Failed result from Naming is passed back unchanged, together with
                // any message it wrote to msg.
                if (result != Result.Succeeded) return result;
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                // msg carries the exception text back to Revit along with the Failed result.
                msg = e.Message;
                return Result.Failed;
            }
        }
    }
}

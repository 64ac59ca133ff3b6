/*
 * Registers MPP, which shows a MainMplot dialog modally over a controller for the active document,
 * then disposes the dialog.
 */
using IntelliCAD.ApplicationServices;
using IntelliCAD.Runtime;

namespace TeldaNo
{
    public class MultiPlotCommands
    {
        [CommandMethod("MPP")]
        public void MultiPlot()
        {
            Document document = Application.DocumentManager.MdiActiveDocument;
            using var dialog = new MainMplot(new MultiPlotController(document));
            Application.ShowModalDialog(dialog);
        }
    }
}

// Stand-in for IntelliCAD's IntelliCAD.ApplicationServices (not the real library): documents opened
// from the stand-in's drawing files, and modal dialogs shown over the host.
using System.Windows.Forms;
using IntelliCAD.EditorInput;
using Teigha.DatabaseServices;

namespace IntelliCAD.ApplicationServices
{
    public sealed class Document
    {
        internal Document(Database database)
        {
            Database = database;
            Editor = new Editor(database);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public string Name => Database.Filename;
    }

    public sealed class DocumentCollection
    {
        public Document MdiActiveDocument { get; private set; }

        /// <summary>
        /// forReadOnly is ignored in this stub, while the host opens the drawing read-only when it
        /// is true.
        /// </summary>
        public Document Open(string fileName, bool forReadOnly)
        {
            MdiActiveDocument = new Document(new Database(fileName));
            Database.Working = MdiActiveDocument.Database;
            return MdiActiveDocument;
        }
    }

    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static DialogResult ShowModalDialog(Form formToShow) => formToShow.ShowDialog();
    }
}

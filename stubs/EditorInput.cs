// Stand-in for IntelliCAD's IntelliCAD.EditorInput (not the real library): the editor's prompts are
// answered by handles typed on the host's command line; an empty line cancels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Teigha.DatabaseServices;

namespace IntelliCAD.EditorInput
{
    public enum PromptStatus
    {
        OK,
        Cancel,
        Error,
    }

    public sealed class PromptEntityOptions
    {
        public PromptEntityOptions(string message)
        {
            Message = message;
        }

        public string Message { get; }
        public bool AllowNone { get; set; }
    }

    public sealed class PromptEntityResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId objectId)
        {
            Status = status;
            ObjectId = objectId;
        }

        public PromptStatus Status { get; }
        public ObjectId ObjectId { get; }
    }

    public sealed class SelectionSet
    {
        private readonly ObjectId[] _ids;

        internal SelectionSet(ObjectId[] ids)
        {
            _ids = ids;
        }

        public ObjectId[] GetObjectIds() => _ids;
    }

    public sealed class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public sealed class Editor
    {
        private readonly Database _database;

        internal Editor(Database database)
        {
            _database = database;
        }

        /// <summary>
        /// AllowNone is ignored in this stub: an empty line always gives Cancel. The host returns
        /// PromptStatus.None for an empty answer when AllowNone is set. Typing more than one handle
        /// gives Error.
        /// </summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            WriteMessage(options.Message);
            ObjectId[] ids = ReadEntities();
            return ids == null ? new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null)
                : ids.Length == 1 ? new PromptEntityResult(PromptStatus.OK, ids[0])
                : new PromptEntityResult(PromptStatus.Error, ObjectId.Null);
        }

        public PromptSelectionResult GetSelection()
        {
            WriteMessage("\nSelect objects: ");
            ObjectId[] ids = ReadEntities();
            return ids == null ? new PromptSelectionResult(PromptStatus.Cancel, null)
                : ids.Length > 0 ? new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids))
                : new PromptSelectionResult(PromptStatus.Error, null);
        }

        /// <summary>The stand-in shows the highlighted entities as a line of handles.</summary>
        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            WriteMessage("\nHighlighted: " + string.Join(" ", selectedObjects.Select(x => x.Handle)) + "\n");
        }

        public void WriteMessage(string message)
        {
            Console.Write(message);
        }

        // Handles of entities, as typed; null for an empty line (cancel).
        private ObjectId[] ReadEntities()
        {
            string line = Console.ReadLine();
            if (string.IsNullOrWhiteSpace(line))
            {
                return null;
            }

            var ids = new List<ObjectId>();
            foreach (string text in line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (long.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long value) &&
                    _database.TryGetObjectId(new Handle(value), out ObjectId id) &&
                    _database.GetObject(id.Handle) is Entity)
                {
                    ids.Add(id);
                }
                else
                {
                    WriteMessage("*Invalid selection: " + text + "*\n");
                }
            }

            return ids.ToArray();
        }
    }
}

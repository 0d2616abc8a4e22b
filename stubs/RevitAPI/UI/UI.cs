// Stand-in for the host's user interface (Autodesk.Revit.UI): the application and document
// seen by commands, and task dialogs that print to the console and answer what the host queued.
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public class UIApplication
    {
        public UIApplication(Application application) { Application = application; }

        public Application Application { get; }
        /// <summary>The document the user works in; the host sets it when it opens a model.</summary>
        public UIDocument ActiveUIDocument { get; set; }

        public UIDocument OpenAndActivateDocument(string path) =>
            ActiveUIDocument = new UIDocument(Application.OpenDocumentFile(path)) { Application = this };

        /// <summary>Commands posted to run after the current one; the host runs or reports them.</summary>
        public List<RevitCommandId> PostedCommands { get; } = new List<RevitCommandId>();

        public void PostCommand(RevitCommandId commandId)
        {
            Console.WriteLine($"[PostCommand] {commandId.Name}");
            PostedCommands.Add(commandId);
        }

        /// <summary>
        /// The host calls this when it idles: the external events raised since the last call run
        /// their handlers, in the order raised. Returns how many ran.
        /// </summary>
        public int Idle() => ExternalEvent.RunRaised(this);
    }

    public enum PostableCommand { LoadShapes }

    public class RevitCommandId
    {
        private RevitCommandId(string name) { Name = name; }
        public string Name { get; }
        public static RevitCommandId LookupPostableCommandId(PostableCommand command) => new RevitCommandId(command.ToString());
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Document, Selection.Selection> Selections =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Document, Selection.Selection>();

        public Document Document { get; }
        private UIApplication _application;

        /// <summary>The application showing the document: the one that activated it, else a new one.</summary>
        public UIApplication Application
        {
            get => _application ?? (_application = new UIApplication(Document.Application) { ActiveUIDocument = this });
            internal set => _application = value;
        }
        /// <summary>The user's selection in the document (one per document, whichever UIDocument asks).</summary>
        public Selection.Selection Selection => Selections.GetValue(Document, d => new Selection.Selection(d));
        public View ActiveView
        {
            get => Document.ActiveView;
            set => Document.ActiveView = value;
        }

        public void RefreshActiveView() { }
    }

    public class UIControlledApplication
    {
        /// <param name="activeAddInId">The id of the add-in being started, from its manifest; an empty id when not given.</param>
        public UIControlledApplication(ControlledApplication application, AddInId activeAddInId = null)
        {
            ControlledApplication = application;
            ActiveAddInId = activeAddInId ?? new AddInId(Guid.Empty);
        }

        public ControlledApplication ControlledApplication { get; }
        public AddInId ActiveAddInId { get; }
    }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconWarning, TaskDialogIconError, TaskDialogIconInformation, TaskDialogIconShield }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public class TaskDialog
    {
        /// <summary>Answers the host queued for the next dialogs, as a user's clicks.</summary>
        public static Queue<TaskDialogResult> QueuedAnswers { get; } = new Queue<TaskDialogResult>();

        public TaskDialog(string title) { Title = title; }

        public string Title { get; set; }
        public string MainInstruction { get; set; } = "";
        public string MainContent { get; set; } = "";
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Close;
        public TaskDialogResult DefaultButton { get; set; } = TaskDialogResult.None;
        public bool TitleAutoPrefix { get; set; } = true;
        public TaskDialogIcon MainIcon { get; set; }
        public bool AllowCancellation { get; set; }
        public string VerificationText { get; set; } = "";

        /// <summary>Whether the user ticked the verification box: the host queues it with the answer.</summary>
        public static Queue<bool> QueuedVerifications { get; } = new Queue<bool>();

        private bool _verificationChecked;

        public bool WasVerificationChecked() => _verificationChecked;

        public static TaskDialogResult Show(string title, string mainInstruction) =>
            Show(title, mainInstruction, TaskDialogCommonButtons.Close);

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons) =>
            new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();

        public TaskDialogResult Show()
        {
            Console.WriteLine($"[TaskDialog] {Title}: {MainInstruction}{(MainContent.Length > 0 ? " " + MainContent : "")}");
            if (VerificationText.Length > 0 && QueuedVerifications.Count > 0) _verificationChecked = QueuedVerifications.Dequeue();
            if (QueuedAnswers.Count > 0) return QueuedAnswers.Dequeue();
            if (DefaultButton != TaskDialogResult.None) return DefaultButton;
            foreach (TaskDialogCommonButtons b in new[] { TaskDialogCommonButtons.Ok, TaskDialogCommonButtons.Yes, TaskDialogCommonButtons.Close, TaskDialogCommonButtons.Cancel })
                if (CommonButtons.HasFlag(b)) return (TaskDialogResult)Enum.Parse(typeof(TaskDialogResult), b.ToString());
            return TaskDialogResult.Close;
        }
    }
}

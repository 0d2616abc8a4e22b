using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SybeMex.ElementExtentions
{
    /// <summary>
    /// The application and the document that a tool works on, and the transaction it changes the
    /// document in.
    /// </summary>
    public class DocumentContainer
    {
        public DocumentContainer(UIApplication uiApp)
        {
            UiApp = uiApp;
        }

        public UIApplication UiApp { get; }

        public UIDocument UiDoc => UiApp.ActiveUIDocument;

        /// <summary>
        /// The transaction last started through this container; null before the first.
        /// </summary>
        public Transaction Transaction { get; private set; }

        /// <summary>
        /// Starts a transaction on the active document, with the given failure preprocessor and
        /// options when they are not null.
        /// </summary>
        public TransactionStatus StartTransaction(string name, IFailuresPreprocessor failuresPreprocessor, FailureHandlingOptions failureHandlingOptions)
        {
            Transaction = new Transaction(UiDoc.Document, name);
            FailureHandlingOptions options = failureHandlingOptions ?? Transaction.GetFailureHandlingOptions();
            if (failuresPreprocessor != null)
            {
                options.SetFailuresPreprocessor(failuresPreprocessor);
            }

            Transaction.SetFailureHandlingOptions(options);
            return Transaction.Start();
        }

        /// <summary>
        /// Commits the transaction, regenerating the document first and refreshing the view after
        /// when asked.
        /// </summary>
        public TransactionStatus CommitTransaction(bool regenerate, bool refreshView)
        {
            if (regenerate)
            {
                UiDoc.Document.Regenerate();
            }

            TransactionStatus status = Transaction.Commit();
            if (refreshView)
            {
                UiDoc.RefreshActiveView();
            }

            return status;
        }
    }
}

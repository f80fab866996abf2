// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word), written for this
// project. Word is a host program that is not rebuilt here: this plain stand-in has the members the
// project calls. Documents.Open reads a Word package (and throws for a file that is none), and
// Documents.Add, Selection typing and SaveAs write a .docx with the typed paragraphs through
// DocumentFormat.OpenXml. Formatting, pictures and windows are only kept, not drawn.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdParagraphAlignment { wdAlignParagraphLeft = 0, wdAlignParagraphCenter = 1, wdAlignParagraphRight = 2 }

    public enum WdUnderline { wdUnderlineNone = 0, wdUnderlineSingle = 1 }

    public enum WdCollapseDirection { wdCollapseEnd = 0, wdCollapseStart = 1 }

    public enum WdWindowState { wdWindowStateNormal = 0, wdWindowStateMaximize = 1, wdWindowStateMinimize = 2 }

    public delegate void ApplicationEvents4_WindowBeforeDoubleClickEventHandler(Selection Sel, ref bool Cancel);

    public delegate void ApplicationEvents4_WindowBeforeRightClickEventHandler(Selection Sel, ref bool Cancel);

    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);

    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; }
        public Selection Selection { get; internal set; }
        public WdWindowState WindowState { get; set; }
        public bool Visible { get; set; }

        public event ApplicationEvents4_WindowBeforeDoubleClickEventHandler WindowBeforeDoubleClick;
        public event ApplicationEvents4_WindowBeforeRightClickEventHandler WindowBeforeRightClick;
        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;

        /// <summary>
        /// SaveChanges is ignored and nothing is saved, unlike Word, which acts on SaveChanges when
        /// it quits.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Documents.Clear();
        }

        public void Quit(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            Documents.Clear();
        }
    }

    public class Documents : IEnumerable<Document>
    {
        private readonly Application m_Application;
        private readonly List<Document> m_Documents = new List<Document>();

        internal Documents(Application p_Application)
        {
            m_Application = p_Application;
        }

        public int Count => m_Documents.Count;

        public Document Add()
        {
            return Activate(new Document(this));
        }

        /// <summary>Opens a Word package; a file that is no readable Word package throws.</summary>
        public Document Open(object FileName, params object[] Options)
        {
            var document = new Document(this);
            using (WordprocessingDocument package = WordprocessingDocument.Open((string)FileName, false))
            {
                Body body = package.MainDocumentPart?.Document?.Body ?? throw new InvalidDataException(FileName + " has no document body.");
                document.Paragraphs.Clear();
                // Only each paragraph's text is kept and Options are ignored; Word keeps the
                // formatting and honours ReadOnly and the other options.
                document.Paragraphs.AddRange(body.Elements<Paragraph>().Select(p => p.InnerText));
            }
            document.FullName = (string)FileName;
            return Activate(document);
        }

        private Document Activate(Document p_Document)
        {
            m_Documents.Add(p_Document);
            m_Application.Selection = new Selection(p_Document);
            return p_Document;
        }

        internal void Remove(Document p_Document) => m_Documents.Remove(p_Document);

        internal void Clear() => m_Documents.Clear();

        public IEnumerator<Document> GetEnumerator() => m_Documents.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface _Document
    {
        void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null);
    }

    public class Document : _Document
    {
        private readonly Documents m_Owner;

        internal Document(Documents p_Owner)
        {
            m_Owner = p_Owner;
            InlineShapes = new InlineShapes();
            Windows = new Windows();
        }

        /// <summary>The document's paragraphs as plain text; the last one is the one being typed.</summary>
        internal List<string> Paragraphs { get; } = new List<string> { string.Empty };

        public string FullName { get; internal set; }
        public InlineShapes InlineShapes { get; }
        public Windows Windows { get; }
        public Window ActiveWindow => Windows.First();

        public void Activate()
        {
        }

        /// <summary>Writes the document as a .docx holding its paragraphs.</summary>
        public void SaveAs(object FileName)
        {
            FullName = (string)FileName;
            Save();
        }

        public void Save()
        {
            // Bold, underline, alignment and pictures are never written, though Word saves them
            // with the document.
            using (WordprocessingDocument package = WordprocessingDocument.Create(FullName, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = package.AddMainDocumentPart();
                main.Document = new DocumentFormat.OpenXml.Wordprocessing.Document(
                    new Body(Paragraphs.Select(text => new Paragraph(new Run(new Text(text) { Space = SpaceProcessingModeValues.Preserve })))));
                main.Document.Save();
            }
        }

        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            m_Owner.Remove(this);
        }
    }

    public class Selection
    {
        private readonly Document m_Document;

        internal Selection(Document p_Document)
        {
            m_Document = p_Document;
        }

        public Font Font { get; } = new Font();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        /// <summary>
        /// Text always goes to the end of the last paragraph, wherever the selection is, and
        /// Collapse has no effect here.
        /// </summary>
        public void TypeText(string Text)
        {
            int last = m_Document.Paragraphs.Count - 1;
            m_Document.Paragraphs[last] += Text;
        }

        public void TypeParagraph()
        {
            m_Document.Paragraphs.Add(string.Empty);
        }

        public void Collapse(WdCollapseDirection Direction)
        {
        }

        public void EscapeKey()
        {
        }
    }

    public class Font
    {
        public int Bold { get; set; }
        public WdUnderline Underline { get; set; }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }
    }

    public class InlineShapes
    {
        private readonly List<string> m_Pictures = new List<string>();

        public int Count => m_Pictures.Count;

        public void AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            m_Pictures.Add(FileName);
        }
    }

    public class Windows : IEnumerable<Window>
    {
        private readonly List<Window> m_Windows = new List<Window> { new Window() };

        public IEnumerator<Window> GetEnumerator() => m_Windows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Window
    {
        public string Caption { get; set; }
        public int Hwnd { get; }
    }
}

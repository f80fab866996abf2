// Stand-in for Microsoft PowerPoint's interop assembly (Microsoft.Office.Interop.PowerPoint),
// written for this project. PowerPoint is a host program that is not rebuilt here: this plain
// stand-in has the members the project calls; Presentations.Open reads a presentation package and
// throws for a file that is none. Windows are only kept, not drawn.
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpWindowState { ppWindowNormal = 1, ppWindowMinimized = 2, ppWindowMaximized = 3 }

    public delegate void EApplication_WindowBeforeDoubleClickEventHandler(Selection Sel, ref bool Cancel);

    public delegate void EApplication_WindowBeforeRightClickEventHandler(Selection Sel, ref bool Cancel);

    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();
        public PpWindowState WindowState { get; set; }
        public MsoTriState Visible { get; set; }
        public int HWND { get; }

        public event EApplication_WindowBeforeDoubleClickEventHandler WindowBeforeDoubleClick;
        public event EApplication_WindowBeforeRightClickEventHandler WindowBeforeRightClick;

        public void Quit()
        {
        }
    }

    public class Presentations
    {
        /// <summary>Opens a presentation package; a file that is no readable presentation package throws.</summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            using (PresentationDocument package = PresentationDocument.Open(FileName, false))
            {
                if (package.PresentationPart?.Presentation == null)
                    throw new InvalidDataException(FileName + " has no presentation.");
            }
            return new Presentation { FullName = FileName };
        }
    }

    public class Presentation
    {
        public string FullName { get; internal set; }

        public void Close()
        {
        }
    }

    public class Selection
    {
    }
}

// Stand-in for ArcObjects' application framework (esriSystem, Framework, Editor, stdole and the
// Desktop add-in base classes), which cannot be had here. The editor is never editing.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public interface UID { object Value { get; set; } }
    public class UIDClass : UID { public object Value { get; set; } }
}

namespace ESRI.ArcGIS.Editor
{
    public enum esriEditState { esriStateNotEditing = 0, esriStateEditing = 1 }
    public interface IEditor { esriEditState EditState { get; } }
    /// <summary>
    /// Always reports not editing, even while an edit session is open, whereas the ArcObjects
    /// editor gives esriStateEditing then.
    /// </summary>
    internal class EditorClass : IEditor { public esriEditState EditState => esriEditState.esriStateNotEditing; }
}

namespace ESRI.ArcGIS.Framework
{
    public interface IDocument { }
    public interface IApplication
    {
        IDocument Document { get; }
        object CurrentTool { get; set; }
        object FindExtensionByCLSID(esriSystem.UID extensionCLSID);
    }

    /// <summary>The application ArcMap hands to an add-in, over one document.</summary>
    public class ApplicationClass : IApplication
    {
        public ApplicationClass(IDocument document) { Document = document; }
        public IDocument Document { get; }
        public object CurrentTool { get; set; }
        /// <summary>
        /// Only the editor's ProgID finds an extension here and any other UID gives null, whereas
        /// ArcMap returns whichever loaded extension the UID names.
        /// </summary>
        public object FindExtensionByCLSID(esriSystem.UID extensionCLSID)
            => System.Convert.ToString(extensionCLSID.Value) == "esriEditor.Editor" ? new Editor.EditorClass() : null;
    }
}

namespace stdole
{
    public interface IFontDisp { string Name { get; set; } }
    public class StdFont : IFontDisp { public string Name { get; set; } }
}

namespace ESRI.ArcGIS.Desktop.AddIns
{
    /// <summary>Where the host puts the application for the add-in to find.</summary>
    public static class AddInHost
    {
        public static Framework.IApplication Application { get; set; }
    }

    public abstract class Button
    {
        protected virtual void OnClick() { }
        protected virtual void OnUpdate() { }
        public void Click() => OnClick();
        public void Update() => OnUpdate();
    }

    public abstract class ComboBox
    {
        private readonly List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
        private int nextCookie;
        public IReadOnlyList<KeyValuePair<int, string>> Items => items;
        public string Value { get; private set; } = "";
        protected int Add(string caption)
        {
            items.Add(new KeyValuePair<int, string>(nextCookie, caption));
            return nextCookie++;
        }
        protected void Clear() { items.Clear(); Value = ""; }
        public void Select(int cookie)
        {
            Value = items.Find(i => i.Key == cookie).Value ?? "";
            OnSelChange(cookie);
        }
        protected virtual void OnSelChange(int cookie) { }
        protected virtual void OnUpdate() { }
        public void Update() => OnUpdate();
    }
}

using System;
using System.Runtime.InteropServices;
using Guifreaks.NavigationBar;

namespace EasyNaviBar
{
    /// <summary>
    /// The interface through which the client VO drives ENBBaseControl.
    /// </summary>
    [ComVisible(true)]
    [Guid("755F2438-9B94-43F1-B713-7212ECA2FE30")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IENBControl
    {
        void SetParentControl(int whwnd, int rhwnd);
        void RegisterEventHandler(IENBControlEvents handler);
        void UnregisterEventHandler(IENBControlEvents handler);
        bool Visible { get; set; }
        string ActiveBand { get; set; }
        int VisibleLargeButtons { get; set; }
        void SetLayout(NaviLayoutStyle style);
        void AddBand(string id, string text);
        void RemoveBand(string id);
        void AddGroup(string bandId, string groupId, string caption, int height, bool expanded);
        void AddControl(string bandId, string groupId, string controlId, ENBControlType type, string text, string imageFile);
        void SetBandImages(string id, string largeImage, string smallImage);
        void SetBandText(string bandId, string newText);
        bool GetControlVisible(string controlId);
        bool GetControlEnabled(string controlId);
        bool GetControlCheckState(string controlId);
        void SetControlVisible(string controlId, bool state);
        void SetControlEnabled(string controlId, bool state);
        void SetControlCheckState(string controlId, bool state);
        void SetControlFont(string controlId, string typeface, float size, int style, int charset);
        void SetControlImage(string controlId, string imageFile);
        void SetControlText(string bandId, string groupId, string controlId, string newText);
        string GetControlText(string controlId);
        void SetControlBorderStyle(string controlId, ENBBorderStyle borderStyle);
        void SetControlHeight(string controlId, int height);
        void SetGroupText(string bandId, string groupId, string newText);
        void SetGroupLayout(string bandId, string groupId, ENBGroupLayout layout);
        void CreateSplitters();
        void AddTreeNode(string treeId, string nodeId, string text, string imageFile, string parentNodeId, bool expandChildren);
        void SetTreeNodeFont(string treeId, string nodeId, string typeface, float size, int style, int charset);
        void SetTreeViewFullRowSelect(string treeId, bool fullRowSelect);
        void SetTreeViewHideSelection(string treeId, bool hideSelection);
        void SetTreeViewHotTracking(string treeId, bool hotTracking);
        void SetTreeViewShowLines(string treeId, bool showLines);
        void SetTreeViewLineColor(string treeId, int lineColor);
        void SetTreeViewShowRootLines(string treeId, bool showRootLines);
        void SetTreeViewShowPlusMinus(string treeId, bool showPlusMinus);
        void SetTreeNodeImage(string treeId, string nodeId, string imageFile);
        void AddProperty(string pgId, string name, string type, string category, string description, object defaultValue);
        void RefreshPropertyGrid(string pgId);
        void SetDefaultProperty(string pgId, string name);
        void SetPropertyReadOnly(string pgId, string name, bool readOnly);
        void SetPropertyVisible(string pgId, string name, bool visible);
        void SetPropertyCombo(string pgId, string name, object values);
        void SetTextBoxMaxLength(string textboxId, int length);
        void SetTextBoxMultiline(string textboxId, bool multiline);
        void SetTextBoxReadOnly(string textboxId, bool isReadOnly);
        void SetTextBoxWordWrap(string textboxId, bool wordWrap);
        void SetTextBoxScrollBars(string textboxId, ENBScrollBars scrollbars);
        void LoadRTF(string textboxId, string rtffile);
        void SaveRTF(string textboxId, string rtffile);
        void SetLabelAutoEllipsis(string labelId, bool autoEllipsis);
        void SetLabelTextAlign(string labelId, ENBContentAlignment alignment);
        void SetLabelImageAlign(string labelId, ENBContentAlignment alignment);
        void SetLabelFlatStyle(string labelId, ENBFlatStyle flatstyle);
        void SetLinkLabelURL(string labelId, string url, bool startProcess);
        string GetLinkLabelURL(string labelId);
        void SetPictureSizeMode(string pictId, ENBPictureBoxSizeMode sizeMode);
        void SaveSettings(string filename);
        void LoadSettings(string filename);
        void ChangeOptionsMenuText(int index, string newText);
        void SetOptionsMenuVisible(bool visible);
        void SetAppInstance(int hInstance);
        IntPtr GetHImage(string imageName, uint imageType);
    }
}

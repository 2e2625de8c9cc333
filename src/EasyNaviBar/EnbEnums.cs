using System;

namespace EasyNaviBar
{
    /// <summary>
    ///This Enum is used in GroupTypes to define where and how groups are placed.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ENBGroupLayout
    {
        None = 0,
        Table = 1,
        Flow = 2
    }
    /// <summary>
    /// This Enum defines the border style of the Outergroup.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ENBBorderStyle
    {
        /// <summary>
        /// Values mirror WinForms BorderStyle, so casting either way keeps the meaning.
        /// </summary>
        None = System.Windows.Forms.BorderStyle.None,
        FixedSingle = System.Windows.Forms.BorderStyle.FixedSingle,
        Fixed3D = System.Windows.Forms.BorderStyle.Fixed3D
    }
    /// <summary>
    /// This Enum defines the flat style of the EasyNaviBar.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ENBFlatStyle
    {
        /// <summary>
        /// The global qualifier is needed because the member named System would otherwise be found
        /// first inside this enum.
        /// </summary>
        Flat = global::System.Windows.Forms.FlatStyle.Flat,
        Popup = global::System.Windows.Forms.FlatStyle.Popup,
        Standard = global::System.Windows.Forms.FlatStyle.Standard,
        System = global::System.Windows.Forms.FlatStyle.System
    }
    /// <summary>
    /// This Enum defines the type of the control in the TaskGroup
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ENBControlType
    {
        /// <summary>
        /// Values run from 0 in declaration order; inserting a member renumbers later ones.
        /// </summary>
        Button,
        CheckBox,
        RadioButton,
        TreeView,
        PropertyGrid,
        WPFTreeView,
        TextBox,
        RichTextBox,
        Label,
        LinkLabel,
        Picture
    }
    /// <summary>
    /// This Enum defines the Size mode of the pictureBox
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ENBPictureBoxSizeMode
    {
        /// <summary>
        /// Values mirror WinForms PictureBoxSizeMode, so a direct cast gives the matching mode.
        /// </summary>
        Normal = System.Windows.Forms.PictureBoxSizeMode.Normal,
        StretchImage = System.Windows.Forms.PictureBoxSizeMode.StretchImage,
        AutoSize = System.Windows.Forms.PictureBoxSizeMode.AutoSize,
        CenterImage = System.Windows.Forms.PictureBoxSizeMode.CenterImage,
        Zoom = System.Windows.Forms.PictureBoxSizeMode.Zoom
    }
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ENBOptionsItemIndex
    {
        /// <summary>
        /// Numbering starts at 1, so default value 0 names no entry.
        /// </summary>
        ShowMoreButtons = 1,
        ShowLessButtons = 2,
        ShowMoreOptions = 3,
        AddOrRemoveButtons = 4
    }
    /// <summary>
    /// This Enum defines which scroll bars a text box shows.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ENBScrollBars
    {
        /// <summary>
        /// Values mirror WinForms ScrollBars, so casting to it or to RichTextBoxScrollBars keeps the meaning.
        /// </summary>
        None = System.Windows.Forms.ScrollBars.None,
        Horizontal = System.Windows.Forms.ScrollBars.Horizontal,
        Vertical = System.Windows.Forms.ScrollBars.Vertical,
        Both = System.Windows.Forms.ScrollBars.Both
    }
    /// <summary>
    /// This Enum defines the text and image alignment of a label.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ENBContentAlignment
    {
        /// <summary>
        /// Values mirror System.Drawing.ContentAlignment, so a direct cast gives the matching alignment.
        /// </summary>
        TopLeft = System.Drawing.ContentAlignment.TopLeft,
        TopCenter = System.Drawing.ContentAlignment.TopCenter,
        TopRight = System.Drawing.ContentAlignment.TopRight,
        MiddleLeft = System.Drawing.ContentAlignment.MiddleLeft,
        MiddleCenter = System.Drawing.ContentAlignment.MiddleCenter,
        MiddleRight = System.Drawing.ContentAlignment.MiddleRight,
        BottomLeft = System.Drawing.ContentAlignment.BottomLeft,
        BottomCenter = System.Drawing.ContentAlignment.BottomCenter,
        BottomRight = System.Drawing.ContentAlignment.BottomRight
    }
}

using System;
using UnityEngine;

namespace DraviBex.UI
{

    /// <summary>
    /// Has everything you need to build and display a GenericMessageBox.
    /// 
    /// ...yeah, da name&lib is wwauuhh lonnngg.. this class provides a way to define a context-box/dialog.
    /// Context-box is a widget (UIA Screen) for displaying content in the _foreground_. You know
    /// exactly what I'm talking about if you've ever seen an error message or warning from your
    /// wireless router.
    /// 
    /// </summary>
    public class GenericMessageBoxDef
    {
        public const string DefaultPrefabName = "GenericMessageBoxScreen";

        public string Caption = "Caption";
        public string Description = "Description";
        public string Icon = string.Empty;

        public string ButtonALabel = string.Empty;
        public string ButtonBLabel = string.Empty;

        /// <summary>
        /// Actions start as empty delegates, so they can be invoked without a null check unless a
        /// caller assigns null.
        /// </summary>
        public Action ButtonAAction = delegate { };
        public Action ButtonBAction = delegate { };

        // tap anywhere on the context box
        public Action TapAnywhereAction = delegate { };

        /// <summary>
        /// Starts as DefaultPrefabName, so a definition that sets nothing else still names a
        /// prefab.
        /// </summary>
        public string Prefab = DefaultPrefabName;

        // if true, dialog is closed automatically after button press
        public bool AutoHide = true;
    }
}

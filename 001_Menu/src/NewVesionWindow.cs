/*
 * Prompts the player to download a newer build. It shows a version computed from
 * Application.version and wires the download button to the init callback.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class NewVesionWindow : BaseWindow
{
    public Text VersionText;
    public Button DownloadButton;
    private NewVesionWindowInit _Parametrs;

    public override void Show<T>(T init)
    {
        _Parametrs = init as NewVesionWindowInit;

        if (_Parametrs == null) {
            return;
        }

        Refresh();
        base.Show(init);
    }

    public override void Refresh()
    {
        if (_Parametrs == null) {
            return;
        }

        // Clearing first removes any download listener from an earlier refresh.
        Clear();

        InitButton(DownloadButton, _Parametrs.DownloadAction, false, false);
        VersionText.text = GetNextBuildVersion();
    }

    private string GetNextBuildVersion()
    {
        var version = Application.version;
        version = version.Replace(".", "");
        var versionNumber = 0;
        
        if (int.TryParse(version, out versionNumber))
        {
            Debug.Log(versionNumber);
            var versNumber = versionNumber + 1;
            // The "000" format pads to at least three digits so both dots can be inserted.
            var strversNumber = versNumber.ToString("000");
            var pointedstr = "";
            
            for (int i = 0; i < strversNumber.Length; i++)
            {
                pointedstr += strversNumber[i];
                
                if (i < 2)
                {
                    pointedstr += ".";
                }
            }
            
            return pointedstr;
        }
        
        return Application.version;
    }

    public override void Clear()
    {
        DownloadButton.onClick.RemoveAllListeners();
    }

    public class NewVesionWindowInit
    {
        public Action DownloadAction;
    }
}

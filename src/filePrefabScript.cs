/*
 * Shows one entry in a file browser list: its name and an icon for a disk, a folder or a file type
 * matched by extension, with a fallback icon. Clicking a disk or folder asks the interface manager
 * to show the path it leads to.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class filePrefabScript : MonoBehaviour
{
    public string fileName, extention;
    public int spriteID;
    public bool isDirectory, isDisk;
    public List<fileType> filesTypes;
    public Sprite typeNotFound, disk, directory;
    bool matchType;

    [SerializeField] private TextMeshProUGUI textReference;
    [SerializeField] private Image iconReference;

    // Start is called before the first frame update
    void Start()
    {
        textReference.text = fileName;

        if(!isDisk)
        {
            if (!isDirectory)
            {
                // The loop does not stop at a match, so if several types list the same extension,
                // the last one sets the icon.
                foreach (fileType f in filesTypes)
                {
                    if (f.extentions.Contains(extention))
                    {
                        iconReference.sprite = f.icon;
                        matchType = true;
                    }
                }
                if (!matchType)
                {
                    iconReference.sprite = typeNotFound;
                }
            }
            else
            {
                iconReference.sprite = directory;
            }

        }
        else
        {
            iconReference.sprite = disk;
        }
        
    }

    public void OpenDirectory()
    {
        if(isDirectory || isDisk)
            interfaceManager.IMInstance.DisplayPath(interfaceManager.IMInstance.currentPath + fileName + (isDisk ? ":" : ""));
    }

    

}

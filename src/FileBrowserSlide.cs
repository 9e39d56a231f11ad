/*
 * Level picker. Each activation reloads the file list from the level directory, and selecting an
 * item loads a preview and shows the Load button. Load sends the chosen name to registered
 * listeners via SendMessage, loads a fresh copy of the level into the simulation slide and returns
 * there. Cancel only returns. Start links the preview's simulation back to this slide.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FileBrowserSlide : Slide
{
    public TextMesh title;

    public FileList fileList;
    public FileBrowserPreview preview;

    public HudButton loadButton;
    public HudButton cancelButton;

    List<GameObject> listeners = new List<GameObject>();

    public override void Start() {
        preview.simulation.slide = this;
        // The button stays hidden until FileSelected runs, because the Load case reads the
        // selected item.
        loadButton.gameObject.active = false;
    }

    public override void OnSlideActivate() {
        LoadFiles();
    }

    public virtual void LoadFiles() {
        fileList.LoadFiles(Splice.levelDirectory);
    }

    public virtual void AddListener(GameObject go) {
        // Keeps each listener to one SetFilename message per load.
        if (!listeners.Contains(go)) {
            listeners.Add(go);
        }
    }

    public virtual void RemoveListener(GameObject go) {
        listeners.Remove(go);
    }

    public virtual void FileSelected(FileListItem item) {
        preview.LoadLevel(GetLevelForItem(item));

        fileList.SelectListItem(item);

        loadButton.gameObject.active = true;
    }
    
    public override void ButtonClicked(HudButton button) {
        switch (button.type) {
            case "Load":
                SendFilenameToListeners(fileList.SelectedItem.simplename);
                Splice.Slides.simulationSlide.LoadLevel(GetLevelForItem(fileList.SelectedItem), true);
                ShowSimulation();
                break;

            case "Cancel":
                ShowSimulation();
                break;
        }
    }

    Level GetLevelForItem(FileListItem item) {
        Level l = new Level();
        l.OverrideName(item.simplename);
        // The path is the level directory, a slash, the item name and ".xml". For example, item
        // "a" under "levels" reads "levels/a.xml". Each call builds a new Level, so the preview
        // and the simulation never share an instance.
        l.LoadFromFile( string.Format("{0}/{1}.xml", Splice.levelDirectory, item.simplename));

        return l;
    }

    void SendFilenameToListeners(string name) {
        foreach (GameObject go in listeners) {
            go.SendMessage("SetFilename", name);
        }
    }

    void ShowSimulation() {
        Splice.Slides.simulationSlide.ShowHud(true);
        // After switching, slides stacked above the simulation are cleared, which removes this
        // browser from above it.
        Splice.Slides.ViewSlide(Splice.Slides.simulationSlide, true);
        Splice.Slides.ClearSlidesAbove(Splice.Slides.simulationSlide.id);
    }
}

/*
 * Holds terminal-style text that is typed out one character at a time and followed by a prompt.
 * Start seeds the text with the prompt, then sets cursorToChange every cursorBlinkSpeed seconds.
 * AddLineOfText only queues lines. AddLine appends a line character by character, waiting
 * textTypeSpeed between characters, and holds isAddingText true while it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (TextMesh))]
public class TerminalDisplayController : MonoBehaviour  {
    public string prompt;
    public float cursorBlinkSpeed;
    public float textTypeSpeed;
    public int maxNumberOfLines ;


    private string text;

    [SerializeField]
    private Queue<string> linesToAdd ;
    private bool isAddingText;
    public TextMesh textMesh;
    private bool cursorToChange = false;
    private string textToAddGui;
    
    public TerminalDisplayController() {
        this.prompt = ">";
        this.cursorBlinkSpeed = 0.5f;
        this.textTypeSpeed = 0.025f;
        this.maxNumberOfLines = 10;
        linesToAdd = new Queue<string>();
        textToAddGui = string.Empty;

    }
    // Use this for initialization
    public virtual IEnumerator Start () {
        text = this.prompt;
        isAddingText = false;
        while(true) {
             yield return new WaitForSeconds(cursorBlinkSpeed);
             cursorToChange = true;
        }
    }


    private IEnumerator AddLine(string line) {
        isAddingText = true;
        foreach(char c in line) {
            text += c;
            yield return new WaitForSeconds(textTypeSpeed);
        }
        // After the last character come a newline and a fresh prompt, so a finished line leaves
        // the text ending in a new prompt.
        text += "\n" + this.prompt;
        isAddingText = false;

    }

    public virtual void AddLineOfText(string text) {
        linesToAdd.Enqueue(text);
    }
}

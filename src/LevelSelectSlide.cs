/*
 * Shows one sequence's numbered title and level selector. It swaps the mutate button for a blank
 * placeholder when the following sequence may not be entered yet. Init stores the sequence, builds
 * the title, fills the selector, runs the availability test and fades the palette. SetActive(true)
 * fades the palette, starts MusicTimeout to pick the track after 2 seconds and reruns the test;
 * SetActive(false) stops the timeout. SequenceComplete hides the mutate button, shows the
 * completion title, glitches the screen and title, then initializes and activates the slide for
 * the next sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class LevelSelectSlide : Slide
{
    public Sequence sequence;

    public SequenceSelectorController selector;
    public TextMesh title;

    public LevelSelectButton devolveButton;
    public LevelSelectButton mutateButton;
    public LevelSelectButton mutateButtonBlank;

    public string sequenceString;
    public string completeString;
    public string epilogueString;
    public string numberFormat;

    public int paletteOffset;

    // Glitch text.
    public float glitchFrequency;
    public float glitchDuration;
    public List<string> glitchWords;
    /// <summary>
    /// Guards GlitchText, so a call made while one is running returns at once.
    /// </summary>
    private bool _glitching = false;

    public override void Start()
    {

        // Each button unregisters itself in its own OnDestroy.
        Splice.Colors.Register(mutateButton);
        Splice.Colors.Register(mutateButtonBlank);
        Splice.Colors.Register(devolveButton);
        mutateButton.enabled = true;
        mutateButtonBlank.enabled = false;

    }

    public override void SetActive(bool value)
    {
        base.SetActive(value);
        if (value)
        {
            Splice.Colors.FadeToPalette(sequence.paletteId);
            // Started by name so that the StopCoroutine call by the same name can cancel it if the
            // slide is deactivated within the 2 seconds.
            StartCoroutine("MusicTimeout");
            if (sequence != null)
            {
                var next = Splice.Levels.GetSequence(sequence.id + 1);
                // Here the epilogue flag comes from !Splice.isNormal, while Init receives it as a
                // parameter.
                NextSequenceTest(next, !Splice.isNormal);
            }
        }
        else
        {
            StopCoroutine("MusicTimeout");
        }
    }

    public override System.Collections.IEnumerator MusicTimeout()
    {
        yield return new WaitForSeconds(2);
        Splice.Music.SelectTrack(sequence.trackId);
    }

    /// <summary>
    /// Next sequence present and available with id other than 7: mutate button shown. Present but
    /// unavailable or id 7: blank shown. No next sequence: mutate is shown unless the cloud flag
    /// for the mode is 0, using "GameFinished" for normal play and "EpilogueFinished" for the
    /// epilogue.
    /// </summary>
    void NextSequenceTest(Sequence nextSequence, bool isEpilogue)
    {
        MakeAvailable(true);
        if (nextSequence != null)
            if (!nextSequence.GetAvailable() || nextSequence.id == 7)
            {
                MakeAvailable(false);
                return;
            }
        if (nextSequence == null)
        {
            if (!isEpilogue && PlatformManager.Cloud.GetInt("GameFinished") == 0)
                MakeAvailable(false);
            if (isEpilogue && PlatformManager.Cloud.GetInt("EpilogueFinished") == 0)
                MakeAvailable(false);
        }
        else

            MakeAvailable(true);
    }

    void MakeAvailable(bool b)
    {
        if (b)
        {
            // Sending OnSlideActivate sets the button active so it accepts clicks after being
            // shown.
            mutateButton.gameObject.active = true;
            mutateButton.SendMessage("OnSlideActivate");
            mutateButtonBlank.gameObject.active = false;
        }
        else
        {
            mutateButton.gameObject.active = false;
            mutateButtonBlank.gameObject.active = true;
        }

    }


    public override void Init(Sequence sequence)
    {
        Init(sequence, true, false);
    }

    public override void Init(Sequence sequence, bool setColors, bool isEpilogue)
    {
        this.sequence = sequence;

        string text = isEpilogue ? epilogueString : sequenceString;
        // The number is id % 7 + 1, so id 9 shows 3. The format string is text followed by
        // numberFormat, so a placeholder in either part receives the number.
        title.text = string.Format(text + numberFormat, sequence.id % 7 + 1);

        selector.Populate(sequence);

        Sequence nextSequence = Splice.Levels.GetSequence(sequence.id + 1);
        NextSequenceTest(nextSequence, isEpilogue);

        if (setColors)
            Splice.Colors.FadeToPalette(sequence.paletteId);
    }

    // Sequence complete.
    public override IEnumerator SequenceComplete(Sequence nextSequence, float wait)
    {

        mutateButton.gameObject.active = false;
        mutateButtonBlank.gameObject.active = true;
        // DontRequireReceiver lets children without the handler be skipped. The buttons clear
        // their hover and active state here.
        BroadcastMessage("OnSlideDeactivate", null, SendMessageOptions.DontRequireReceiver);

        title.text = string.Format(completeString + numberFormat, sequence.id % 7 + 1);
        yield return new WaitForSeconds(wait);
        Splice.Sfx.PlaySound("Static");
        Splice.Display.StartCoroutine(Splice.Display.GlitchScreen(0.4f));
        // Waits for the title glitch to end on sequenceString before switching sequences.
        yield return StartCoroutine(GlitchText(sequenceString, glitchFrequency, glitchDuration));

        sequence = nextSequence;
        // nextSequence must be non-null here, because Init reads its id.
        Init(sequence, true, !Splice.isNormal);
        SetActive(true);
    }
    public override IEnumerator GlitchText(string destination, float frequency, float duration)
    {
        if (_glitching) yield break;
        _glitching = true;
        float t = Time.time;
        // Swaps the title to a scrambled random word every frequency seconds until duration has
        // passed since the start.
        while (Time.time - t < duration)
        {
            // The integer Range excludes Count.
            string glitchText = glitchWords[Random.Range(0, glitchWords.Count)];
            glitchText = Scramble(glitchText);
            title.text = string.Format(glitchText + numberFormat, sequence.id % 7 + 1);
            yield return new WaitForSeconds(frequency);
        }
        title.text = string.Format(destination + numberFormat, sequence.id % 7 + 1);
        _glitching = false;
    }
    /// <summary>
    /// Takes a random remaining character, removes it and repeats once per character, so the result
    /// is a permutation of the input. For example, "abc" may give "cab". An empty word returns an
    /// empty string.
    /// </summary>
    private string Scramble(string word)
    {
        var result = string.Empty;
        var i = word.Length;
        while (--i >= 0)
        {
            var randomIndex = Random.Range(0, word.Length);
            result += word.Substring(randomIndex, 1);
            word = word.Remove(randomIndex, 1);
        }
        return result;
    }
}

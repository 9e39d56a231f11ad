/*
 * Plays a sequence-complete banner. Start blocks exit upward, hides the image and sets its x scale
 * to 0. Animate widens the image by 0.1 of x scale per frame up to 1, fades it in, waits 1.75
 * seconds and then runs Deanimate. Deanimate fades the image and bracket text out, allows exit
 * again and deletes the slide.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SeqCompleteAniSlide : Slide
{
    public Quad successImage;
    public TextMesh bracketsLeft;
    public TextMesh bracketsRight;
    public Transform endPointLeft;
    public Transform endPointRight;

    public ParticleSystem destroyEffect;

    private float scaleFactor;

    public override void Start()
    {
        SendMessageUpwards("AllowExit", false, SendMessageOptions.DontRequireReceiver);
        Splice.FadePrimitives(successImage.gameObject, 0, 0);
        Vector3 scale = successImage.transform.localScale;
        scale.x = 0;
        successImage.transform.localScale = scale;
    }

    public override IEnumerator Animate()
    {
        // Steps of 0.1 reach 1 after about ten frames.
        while (scaleFactor < 1)
        {
            scaleFactor += 0.1f;
            Vector3 scale = successImage.transform.localScale;
            scale.x = scaleFactor;
            successImage.transform.localScale = scale;
            // The brackets are copied to the end-point positions on every step.
            bracketsLeft.transform.position = endPointLeft.position;
            bracketsRight.transform.position = endPointRight.position;
            yield return null;
        }

        Splice.FadePrimitives(successImage.gameObject, 1f, 0.5f);
        yield return new WaitForSeconds(1.75f);

        StartCoroutine(Deanimate());
    }

    public override IEnumerator Deanimate()
    {
        Splice.Sfx.PlaySound("TextClose");
        Splice.FadePrimitives(successImage.gameObject, 0, 0.5f);
        float time = 0;
        // Runs for one second of frame time. Alpha falls 0.1 per frame, so at 60 fps it reaches 0
        // after ten frames and stays there.
        while (time < 1)
        {
            Color leftColor = bracketsLeft.renderer.material.color;
            leftColor.a = Mathf.MoveTowards(leftColor.a, 0, 0.1f);
            bracketsLeft.renderer.material.color = leftColor;
            Color rightColor = bracketsRight.renderer.material.color;
            rightColor.a = Mathf.MoveTowards(rightColor.a, 0, 0.1f);
            bracketsRight.renderer.material.color = rightColor;
            time += Time.deltaTime;
            yield return null;
        }

        // Exit is allowed again only after the fade, and the slide deletes itself last.
        SendMessageUpwards("AllowExit", true, SendMessageOptions.DontRequireReceiver);
        Splice.Slides.DeleteSlide(this);
    }
}

/*
 * Turns the map by 60 degrees per click, or back to an upright angle, with RotateMapButton passing
 * each click to the controller. Each turn runs as a coroutine in three phases: the pointDisplay
 * transforms slide out along local z to -3, the map's y angle changes, and they slide back.
 * Rotating is true from the start of the first phase to the end of the last.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class RotateMapButton : MonoBehaviour, IPointerClickHandler
{

    /// <summary>
    /// When Reset is set, a click resets the map; otherwise CW gives the direction of the turn.
    /// </summary>
    [SerializeField] private bool Reset;
    [SerializeField] private bool CW;


    public void OnPointerClick(PointerEventData pointerEventData)
    {
        if (Reset)
        {
            RotateMapController._.Reset();
        }
        else
        {
            RotateMapController._.Rotate(CW);
        }

    }



}

public class RotateMapController : zfMonoBehaviourSingleton<RotateMapController>
{

    [SerializeField] private Transform mapTransform;
    [SerializeField] private Transform[] pointDisplay;

    public bool Rotating { get; private set; } = false;

    public AnimationCurve animationIN;
    public AnimationCurve animationOUT;


    /// <summary>
    /// Both entries are ignored while MainGameScreenManager disallows animation, which it does
    /// while Rotating, so a second click during a turn starts no second coroutine.
    /// </summary>
    public void Reset()
    {
        if (MainGameScreenManager._.AllowAnimation)
            StartCoroutine(ResetMap());
    }

    public void Rotate(bool cw)
    {
        if (MainGameScreenManager._.AllowAnimation)
            StartCoroutine(RotateMap(cw));
    }


    IEnumerator RotateMap(bool cw)
    {

        Rotating = true;


        // Normalised into the range 0 up to 360 before the step targets are built from it.
        float curRot = mapTransform.localEulerAngles.y;

        if (curRot < 0) curRot += 360;

        if (curRot >= 360) curRot -= 360;

        float timer = 0;

        SoundManager.Instance.Play("RotateMap");

        // timer rises at 1.5 per second, so the slide out takes about two thirds of a second.
        while (timer < 1)
        {

            timer += Time.deltaTime * 1.5f;

            for (int i = 0; i < pointDisplay.Length; i++)
            {

                pointDisplay[i].localPosition = Vector3.Lerp(Vector3.zero, Vector3.forward * -3f, animationOUT.Evaluate(timer));
            }


            yield return 0;
        }

        timer = 0;

        // Six steps of 11 degrees overshoot to 66, and the seventh settles back on the 60 degree
        // target. For example, clockwise from 0 the angles are 11, 22, 33, 44, 55, 66, 60. Each
        // step lasts about a tenth of a second, followed by a 0.1 second pause.
        float tarRot = cw ? curRot + 11f : curRot - 11f;

        var finalRot = cw ? curRot + 60f : curRot - 60f;

        for (int c = 0; c < 7; c++)
        {
            SoundManager.Instance.Play("RotateMapStep");

            while (timer < 1f)
            {
                timer += Time.deltaTime * 10f;

                // Mathf.Lerp clamps its factor, so a timer slightly past 1 still lands exactly on
                // tarRot.
                mapTransform.localEulerAngles = Vector3.up * Mathf.Lerp(curRot, tarRot, timer);

                yield return 0;
            }

            curRot = tarRot;

            tarRot = cw ? curRot + 11f : curRot - 11f;

            if (c == 5)
            {
                tarRot = finalRot;
            }

            timer = 0;
            
            yield return new WaitForSeconds(0.1f);

        }

        timer = 0;

        SoundManager.Instance.Play("RotateMap");


        while (timer < 1)
        {

            timer += Time.deltaTime * 8;

            for (int i = 0; i < pointDisplay.Length; i++)
            {

                pointDisplay[i].localPosition = Vector3.Lerp(Vector3.forward * -3f, Vector3.zero, animationIN.Evaluate(timer));
            }


            yield return 0;
        }

        Rotating = false;

    }

    IEnumerator ResetMap()
    {

        Rotating = true;


        float curRot = mapTransform.localEulerAngles.y;

        if (curRot < 0) curRot += 360;

        if (curRot >= 360) curRot -= 360;



        // Turns the shorter way to upright: 300 goes to 360, and 120 goes to 0.
        var tarRot = curRot > 180 ? 360 : 0;


        float timer = 0;

        SoundManager.Instance.Play("RotateMap");

        while (timer < 1)
        {

            timer += Time.deltaTime * 1.5f;

            for (int i = 0; i < pointDisplay.Length; i++)
            {

                pointDisplay[i].localPosition = Vector3.Lerp(Vector3.zero, Vector3.forward * -3f, animationOUT.Evaluate(timer));
            }


            yield return 0;

        }


        timer = 0;

        SoundManager.Instance.Play("RotateMapStep");

        // A single turn of about half a second, with no steps.
        while (timer < 1f)
        {
            timer += Time.deltaTime * 2f;

            mapTransform.localEulerAngles = Vector3.up * Mathf.Lerp(curRot, tarRot, timer);

            yield return 0;
        }


        timer = 0;

        SoundManager.Instance.Play("RotateMap");


        // Slides back in at 8 per second, taking about an eighth of a second.
        while (timer < 1)
        {

            timer += Time.deltaTime * 8;

            for (int i = 0; i < pointDisplay.Length; i++)
            {

                pointDisplay[i].localPosition = Vector3.Lerp(Vector3.forward * -3f, Vector3.zero, animationIN.Evaluate(timer));
            }


            yield return 0;
        }

        Rotating = false;

    }




}

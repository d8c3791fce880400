/*
 * Shows a localized call-to-action line, sliding the old text down out of view and the new one
 * down into place. A request that arrives during an animation is queued, and each finished
 * animation starts the next queued message, so messages play strictly in order. The animating flag
 * stays true until the queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class CallToActionController : zfMonoBehaviourSingleton<CallToActionController>
{
    [SerializeField]
    private Text callToActionText;


    private Queue<string> messageQueue;
    private bool animating;
    private string currentMessage;
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetCallToAction(string message)
    {
        if (!animating)
        {
            StartCoroutine(SwitchMessage(message));
        }
        else
        {
            if (messageQueue == null)
            {
                messageQueue = new Queue<string>();
            }
            messageQueue.Enqueue(message);
        }
    }

    private IEnumerator SwitchMessage(string newMessage)
    {
        animating = true;
        // Asking for the message already shown skips the slide but still moves on through the
        // queue.
        if (newMessage != currentMessage)
        {
            RectTransform rect = callToActionText.GetComponent<RectTransform>();
            float timer = 0.0f;
            while (timer < 1.0f)
            {
                // Multiplying by 4 makes each half last about 0.25 s; the text moves from 0 to 16
                // units down, then enters from 16 units up.
                timer += Time.deltaTime * 4.0f;
                rect.anchoredPosition = Vector2.Lerp(Vector2.zero, Vector2.up * -16.0f, timer);
                yield return 0;
            }
            // The message is a localization key, not display text.
            callToActionText.text = ScriptLocalization.Get(newMessage);
            currentMessage = newMessage;

            timer = 0.0f;
            while (timer < 1.0f)
            {
                timer += Time.deltaTime * 4.0f;
                rect.anchoredPosition = Vector2.Lerp(Vector2.up * 16.0f, Vector2.zero,timer);
                yield return 0;
            }
        }


        if(messageQueue == null)
        {
            animating = false;
        }
        else if ( messageQueue.Count > 0)
        {
            StartCoroutine(SwitchMessage(messageQueue.Dequeue()));
        }
        else
        {
            animating = false;
        }
    }
}

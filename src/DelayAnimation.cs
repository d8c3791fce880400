/*
 * Starts a named Animator state after a delay and ends it on request, handing control back to the
 * intro manager. Start freezes the animator, Update counts time until the delay passes and then
 * plays the state, and EndAnim either skips straight on or triggers a close animation first.
 */
using ddNet.Logic.BVB.InitData;
using ddNet.Logic.BVB.Model;
using UnityEngine;

public class DelayAnimation : MonoBehaviour
{
  public string animationName;
  public float delay;
  private float timer;
  public bool play;
  private Animator anim;
  public bool stop;
  // Use this for initialization
  void Start()
  {
    play = false;
    stop = false;
    timer = 0f;
    anim = GetComponent<Animator>();
    // Speed zero keeps the animator frozen on its first frame until the delay has passed.
    anim.speed = 0f;
  }

  // Update is called once per frame
  void Update()
  {
    if (!play && !stop)
    {
      timer += Time.deltaTime;
      // The comparison is strict: with a delay of 2, the animation starts on the first frame after
      // more than 2 seconds have built up.
      if (timer > delay)
      {
        play = true;
        anim.speed = 1f;
        anim.Play(animationName, -1, 0f);
      }
    }
  }

  public void EndAnim()
  {
    // Ending before playing starts sets stop, so Update never starts the animation, and the intro
    // continues at once.
    if (!play)
    {
      stop = true;
      zfMonoBehaviourSingleton<IntroManagerBase<Game, Player, Statistics>>.Instance.ContinueClicked();
    }
    else
    {
      anim.SetTrigger("Close");
      Run.After(1f, () =>
      {
        zfMonoBehaviourSingleton<IntroManagerBase<Game, Player, Statistics>>.Instance.ContinueClicked();
      });
    }
    // In both branches the animator is frozen again two seconds after EndAnim.
    Run.After(2f, () =>
    {
      anim.speed = 0f;
    });

  }
}

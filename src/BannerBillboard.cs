/*
 * Holds its object's world rotation at identity every frame, whatever its parent does.
 * RemoveBanner runs a three-phase effect. The particles grow in over about a third of a second.
 * The container then rises 6.5 units over about a second, and the score number is hidden halfway
 * through. Finally the particles shrink over about a fifth of a second and are deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BannerBillboard : MonoBehaviour
{
    [SerializeField]
    private Transform fxContainer;
    [SerializeField]
    private ParticleSystem fx;
    [SerializeField]
    private GameObject scoreNumber;

    void Start()
    {

    }

    void Update()
    {
        this.transform.rotation = Quaternion.identity;
    }

    public void RemoveBanner()
    {
        // Each call starts its own coroutine, and the routines would move the same transforms at
        // once.
        StartCoroutine(RemoveBannerRoutine());
    }
    
    IEnumerator RemoveBannerRoutine()
    {
        fxContainer.localPosition = Vector3.zero;
        fx.transform.localScale = Vector3.zero;
        fx.gameObject.SetActive(true);
        fx.Play();
        float timer = 0f;
        
        while (timer < 1f)
        {
            // Multiplying by 3 makes the phase about a third of a second. Lerp clamps its t, so
            // overshooting 1 ends at full scale.
            timer += Time.deltaTime * 3;
            fx.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
            yield return 0;
        }

        timer = 0f;

        while (timer < 1f)
        {
            timer += Time.deltaTime;
            fxContainer.localPosition = Vector3.Lerp(Vector3.zero, Vector3.up * 6.5f, timer);
            yield return 0;

            // The check runs after the yield, so the number hides one frame after the timer passes
            // 0.5.
            if (timer > 0.5f)
                scoreNumber.SetActive(false);
        }

        timer = 0f;

        while (timer < 1f)
        {
            timer += Time.deltaTime * 5;
            fx.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, timer);
            yield return 0;
        }

        fx.gameObject.SetActive(false);
    }
}

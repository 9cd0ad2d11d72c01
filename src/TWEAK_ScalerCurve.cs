/*
 * Pulses the object's x and y scale on a one-second loop by adding acCurve's value to the starting
 * x scale.
 */
using UnityEngine;

public class TWEAK_ScalerCurve : MonoBehaviour
{
    public AnimationCurve acCurve;
    private Transform trsfCur;
    private Vector3 vScale;
    private Vector3 vScaleInit;

    private float fTimer;

    void Start()
    {
        fTimer = 0f;
        trsfCur = transform;
        vScaleInit = trsfCur.localScale;
        vScale = vScaleInit;
    }

    void Update()
    {
        fTimer += Time.deltaTime;
        // The timer goes back to 0 at one second, so only the curve's 0 to 1 range is ever
        // sampled.
        if (fTimer >= 1f)
        {
            fTimer = 0f;
        }
        vScale.x = vScaleInit.x + acCurve.Evaluate(fTimer);
        // y copies x, so it follows the starting x scale and not its own, while z keeps its
        // starting value.
        vScale.y = vScale.x;
        trsfCur.localScale = vScale;
    }
}

/*
 * Animates one star sprite that drifts in a random direction, shrinks and fades, then destroys
 * itself. Start sets the depth, a 0.2 scale, one of four directions and a random z rotation, then
 * runs MoveStar and FadeOut side by side. Both coroutines show or hide the texture each step
 * according to the global star-display flag.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// script for star anim
/// </summary>

public class starAnimation : MonoBehaviour {

    /// <summary>
    /// Scale lost per move step; from 0.2 it takes about 40 steps to reach zero.
    /// </summary>
    float scaleSubstract = 0.005f;
    /// <summary>
    /// Distance per move step; for example, 40 steps of 2 move the star about 80 units.
    /// </summary>
    int time = 2;

    Vector2 Direction;

    bool isFinish = false;

    UITexture textureStar;
    float counterForAlpha = 1;

    Coroutine starFunction;
    Coroutine fadeFunction;

    int randomRotation;

    // Use this for initialization
    void Start () {
        this.textureStar = this.GetComponent<UITexture>();
        this.GetComponent<UIWidget>().depth = 5;

        this.gameObject.transform.localScale = new Vector3(.2f, .2f, 0);

        Direction = this.ReturnRandomDirection();

        starFunction = StartCoroutine(MoveStar());
        fadeFunction = StartCoroutine(FadeOut());

        randomRotation = UnityEngine.Random.Range(0, 360);
        this.transform.localEulerAngles = new Vector3(0, 0, randomRotation);
	}

    public IEnumerator MoveStar()
    {
        while(true)
        {
            if(!GlobalStaticVariable.IsStarDiplay)
            {
                textureStar.enabled = false;
            }
            else
            {
                textureStar.enabled = true;
            }
           
            // A scale at or below zero ends the star; destroying the object also stops FadeOut, at
            // an alpha near 0.2, since the fade needs 50 steps.
            if(this.gameObject.transform.localScale.x > 0)
            {
                yield return new WaitForSeconds(.01f);
                this.gameObject.transform.localPosition += new Vector3(Direction.x, Direction.y, 0);
                this.gameObject.transform.localScale -= new Vector3(scaleSubstract, scaleSubstract, 0);
            }
            else
            {
                Destroy(this.gameObject , .01f);
                break; 
            }

        }
    }

    public Vector2 ReturnRandomDirection()
    {
        // Random.Range with int bounds excludes 4 and returns 0 to 3, so the default case is never
        // taken.
        int random = UnityEngine.Random.Range(0, 4);

        switch (random)
        {
            case 0: return Vector2.left * time;
            case 1: return Vector2.right * time;
            case 2: return Vector2.up * time;
            case 3: return Vector2.down * time;
            default: return Vector2.right * time;
        }
    }

    public IEnumerator FadeOut()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.01f);

            if (!GlobalStaticVariable.IsStarDiplay)
            {
                textureStar.enabled = false;
            }
            else
            {
                textureStar.enabled = true;
            }

            if (this.counterForAlpha > 0)
            {
                // Alpha falls 0.02 per step, from 1 to 0 in about 50 steps.
                this.counterForAlpha -= 0.02f;
            }

            if (this.textureStar != null)
            {
                this.textureStar.alpha = this.counterForAlpha;
            }

            if (this.counterForAlpha <= 0)
            {
                break;
            }

        }

    }
}

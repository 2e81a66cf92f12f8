using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the standings: shows its runner's progress along the spline.
/// </summary>
public class SliderScript : MonoBehaviour
{
    public Slider mainSlider;
    public GameObject Player;
    public bool isPlayer;

    void Update()
    {
        mainSlider.value = (float)Player.GetComponent<SplineFollower>().GetPercent();
    }
}

/// <summary>
/// Shows health on a child slider as current over max, so 30 of 120 sets the slider to 0.25.
/// </summary>
public class HealthBar : UnityEngine.MonoBehaviour
{
    public HealthBar()
    {
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Init(int maxValue, int currentValue)
    {
        var bar = base.gameObject.GetComponentInChildren<UISlider>();
        bar.sliderValue = (float)currentValue / (float)maxValue;
    }
}

/// <summary>
/// Fills one leaderboard row from a name and score, or a separator row of dots, and tints the
/// player's own row gold. A name that measures zero wide, or whose bounds equal the label's scale,
/// is flagged unless the foreign font manager uses its special font; the first Update then swaps
/// that label's font and scales it by the manager's multiplier, once. While a name is longer than
/// five characters and its width, a 20-unit gap and the score width together exceed the two parts'
/// x distance, each pass cuts five characters and adds three dots: 12 characters become 10, 8, 6,
/// then 4.
/// </summary>
public class ScoreElement : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject namePart;
    public UnityEngine.GameObject scorePart;

    private bool shouldWriteNameInLucida;
    private bool hasCheckedForLucida;
    private float blankSpaceBetweenNameAndScore = 20f;

    public void Init(int rank, string name, long score, bool isMe)
    {
        string spacedScore = Helper.GetSpacedScore(score);
        var nameLabel = namePart.GetComponentInChildren<UILabel>();
        scorePart.GetComponentInChildren<UILabel>().text = spacedScore;
        string nametext = name;
        nameLabel.text = name;

        if (isMe)
        {
            scorePart.GetComponentInChildren<UILabel>().color = new UnityEngine.Color(1f, 0.8f, 0f, 1f);
            nameLabel.color = new UnityEngine.Color(1f, 0.8f, 0f, 1f);
        }

        UnityEngine.Vector3 nameSize = NGUIMath.CalculateRelativeWidgetBounds(namePart.transform).size;
        UnityEngine.Vector3 nameLocalScale = nameLabel.transform.localScale;
        if (nameSize.x <= 0f || (nameSize.x == nameLocalScale.x && nameSize.y == nameLocalScale.y))
        {
            if (!ForeignFontManager.instance.UseSpecialFont())
                this.shouldWriteNameInLucida = true;
        }

        while (nametext.Length > 5 &&
            NGUIMath.CalculateRelativeWidgetBounds(namePart.transform).size.x + this.blankSpaceBetweenNameAndScore + NGUIMath.CalculateRelativeWidgetBounds(scorePart.transform).size.x  > 
            scorePart.transform.localPosition.x - namePart.transform.localPosition.x)
        {
            nametext = nametext.Substring(0, nametext.Length - 5) + "...";
            nameLabel.text = nametext;
        }
    }

    public void InitSeparator()
    {
        scorePart.GetComponentInChildren<UILabel>().text = "...";
        namePart.GetComponentInChildren<UILabel>().text = "...";
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!this.hasCheckedForLucida)
        {
            if (this.shouldWriteNameInLucida)
            {
                var nameLabel = namePart.GetComponentInChildren<UILabel>();
                nameLabel.font = ForeignFontManager.instance.GetRealMoneyPriceFont();
                UnityEngine.Vector2 fontMultiplier = ForeignFontManager.instance.GetFontSizeMultiplier();
                float scale = nameLabel.transform.localScale.x;
                nameLabel.transform.localScale = new UnityEngine.Vector3(scale * fontMultiplier.x, scale * fontMultiplier.y, 1f);
            }
            this.hasCheckedForLucida = true;
        }
    }
}

/*
 * Fills one leaderboard row from a ScoreMetaData. SetData stores the entry and redraws at once,
 * and Start redraws again for rows whose data was set before they started.
 */
using UnityEngine;
using System;

public class LeaderboardScore : MonoBehaviour {

    public SpriteText nameText;
    public SpriteText rankText;
    public SpriteText timeText;
    public SimpleSprite background;

	/// <summary>
	/// Even ranks get oddColor at alpha 0.5 and odd ranks get evenColor at 0.2; the user's row
	/// always takes the green-tinted userColor instead.
	/// </summary>
	public static Color oddColor = new Color(0, 0, 0, 0.5f);
	public static Color evenColor = new Color(0, 0, 0, 0.2f);
	public static Color userColor = new Color(0, 0.25f, 0, 0.5f);

    private ScoreMetaData _data;

    void Start()
    {
        UpdateContents( );
    }

    public void SetData( ScoreMetaData s )
	{
        _data = s;
        UpdateContents( );
    }

    public void UpdateContents()
    {
        if ( _data != null )
        {
            nameText.Text = _data.name;
            rankText.Text = _data.rank;
            timeText.Text = _data.time;
				
			if ( _data.isUser ) {
				background.SetColor(userColor);
			} else if ( Convert.ToInt32(_data.rank) % 2 == 0)
				background.SetColor(oddColor);
			else { background.SetColor(evenColor); }
        }
    }
}

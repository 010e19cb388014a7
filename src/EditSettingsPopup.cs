/*
 * Edits the player's guild settings in place on the guild manager's data. The steppers change
 * recruitment status and minimum rating directly, each followed by Refresh to redraw the labels,
 * and the message text comes from the shared keyboard. OKTapped sends the message and current
 * settings to the guild manager and closes. A confirmed message is kept in pendingMessage so later
 * refreshes show it instead of the stored one.
 */
using UnityEngine;
using System;
using Tyrant;
using Tyrant.Utils;

public class EditSettingsPopup : Popup
{
	private const int MAX_MIN_RATING = 15000;
	private const int MIN_RATING_INCREMENT = 500;
	
	public tk2dButton OKButton;
	public AudioClip OKButtonSound;
	
	public tk2dTextMesh messageLabel;
	public tk2dTextMesh recruitmentStatusLabel;
	public tk2dTextMesh minRatingLabel;
	
	public int MinNameLength = 3;
	public int MaxNameLength = 16;
	
	public float CursorRate = 1;
	
	public string InvalidMessage;

	private string pendingMessage;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	protected override void Start()
	{
		base.Start();
        Refresh();
	}

    public void Refresh()
    {
        if (Managers.Guild.myGuildData == null)
        {
            return;
        }
        // Status 0, 1 and 2 map to open, invite-only and closed; any other value leaves the label
        // as it was.
        switch (Managers.Guild.myGuildData.recruitmentStatus)
        {
            case 0:
                recruitmentStatusLabel.text = "Open";
                break;
            case 1:
                recruitmentStatusLabel.text = "Invite-only";
                break;
            case 2:
                recruitmentStatusLabel.text = "Closed";
                break;
        }
        minRatingLabel.text = "" + Managers.Guild.myGuildData.minRating;
        messageLabel.text = pendingMessage ?? Managers.Guild.myGuildData.message;
    }

	public void OKTapped()
	{
		Managers.Audio.PlaySound(OKButtonSound);

        // Sends the label text, which holds the confirmed message or the stored one shown by
        // Refresh.
        Managers.Guild.setGuildMessage(messageLabel.text);
        Managers.Guild.saveSettings(Managers.Guild.myGuildData.recruitmentStatus, Managers.Guild.myGuildData.minRating);
        ClosePopup();
	}

    public void onMinRatingDown ()
    {
        // Steps of 500 wrap around, so 0 stepped down gives -500, which becomes 15000.
        Managers.Guild.myGuildData.minRating -= MIN_RATING_INCREMENT;
        if (Managers.Guild.myGuildData.minRating < 0)
        {
            Managers.Guild.myGuildData.minRating = MAX_MIN_RATING;
        }
        Refresh();
    }

    public void onMinRatingUp ()
    {
        Managers.Guild.myGuildData.minRating += MIN_RATING_INCREMENT;
        // 15000 stepped up gives 15500, which wraps to 0.
        if (Managers.Guild.myGuildData.minRating > MAX_MIN_RATING)
        {
            Managers.Guild.myGuildData.minRating = 0;
        }
        Refresh();
    }

    public void onRecruitmentDown ()
    {
        Managers.Guild.myGuildData.recruitmentStatus--;
        // 0 stepped down wraps to 2, matching onRecruitmentUp where (2 + 1) % 3 gives 0.
        if (Managers.Guild.myGuildData.recruitmentStatus < 0)
        {
            Managers.Guild.myGuildData.recruitmentStatus = 2;
        }
        Refresh();
    }
    public void onRecruitmentUp ()
    {
        Managers.Guild.myGuildData.recruitmentStatus = (Managers.Guild.myGuildData.recruitmentStatus + 1) % 3;
        Refresh();
    }

    public void GuildMessageTapped()
    {
        // The keyboard starts empty instead of holding the current message, and reports typing,
        // confirmation and position through the three callbacks.
        Managers.ScreenMgr.keyboard.openKeyboard(String.Empty, onGuildMessageUpdated, onGuildMessageConfirmed, onKeyboardPositionUpdated, null, 125);
    }

    public void onGuildMessageConfirmed(string message)
    {
        Debug.Log("Sending chat message=" + message);
        // Square brackets are removed and each caret is doubled before the text is stored as
        // pending and shown.
        message = message.Replace("[", "");
        message = message.Replace("]", "");
        message = message.Replace("^", "^^");
        pendingMessage = message;
        messageLabel.text = message;
    }

    public void onGuildMessageUpdated(string message, string cursor)
    {
        // There's a text limit for the guildMessage, we need to trim it.
        if (message.Length > 30)
        {
            // Keeps only the last 30 characters, so a 42-character message drops its first 12.
            message = message.Substring(message.Length - 30);
        }

        bool trimming = true;

        while(trimming)
        {
            // Then drops two leading characters at a time until the estimated width fits within
            // 300 units, keeping the newest typing visible.
            if (messageLabel.GetEstimatedMeshBoundsForString(message).size.x > 300f)
            {
                message = message.Substring(2);
            }
            else
            {
                trimming = false;
            }
        }

        messageLabel.text = message + cursor;
    }
    
    public void onKeyboardPositionUpdated(Rect keyboardArea)
    {
        
    }
}

using System.Collections.Generic;
using DorvaDex;
using Tyrant.Data;
using UnityEngine;

/// <summary>
/// Runs the tutorial guides of the static data "guides". The game reports what happens with
/// SendEvent, and each event sets a flag (key, or key and sub-key, to a value). The guides run
/// one after the other in ID order: the next guide starts when its trigger flags hold, then each
/// step becomes current when its requirement flags hold. A step shows its messages in the message
/// window, highlights its elements and points its arrows; with MessageConfirmRequired the guide
/// waits until the message is confirmed. The player's tutorial setting (a user flag) holds the ID
/// of the last guide completed, or -1 once the player has turned the tutorial off.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Tutorial Manager")]
public class TutorialManager : GameManager
{
    // The message window and the arrow prefab, set in the scene.
    public TutorialMessage Message;
    public TutorialArrowPrompt ArrowPrompt;

    private List<Guide> _guides;
    private Dictionary<string, string> _flags = new Dictionary<string, string>();
    private Guide _currentGuide;
    private int _currentStep = -1;
    private bool _messageShown;
    private bool _messagePending;
    private List<TutorialArrowPrompt> _arrows = new List<TutorialArrowPrompt>();

    public override void Startup()
    {
        StaticDataProvider<Guide, GuideMapper> guideDS = new StaticDataProvider<Guide, GuideMapper>(AbstractManagers.Data.GetOptionalData("guides"));
        _guides = guideDS.SelectAll() ?? new List<Guide>();
        _guides.Sort((a, b) => a.ID.CompareTo(b.ID));

        _status = TManagerStatus.Started;

        // Events sent before the guides were loaded (while the init reply was read) count too.
        Advance();
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    /// <summary>
    /// True when the player has turned the tutorial off or no guide is left to run.
    /// </summary>
    public bool Disabled
    {
        get { return Managers.Player.TutorialSetting < 0 || NextGuide() == null; }
    }

    /// <summary>
    /// True while a guide runs.
    /// </summary>
    public bool InTutorial
    {
        get { return _currentGuide != null && !Disabled; }
    }

    /// <summary>
    /// True while the current step's message waits to be confirmed.
    /// </summary>
    public bool HasMessagePending
    {
        get { return _messagePending; }
    }

    public void SendEvent(string key, string value)
    {
        _flags[key] = value;
        Advance();
    }

    public void SendEvent(string key, string subKey, string value)
    {
        _flags[FlagName(key, subKey)] = value;
        Advance();
    }

    /// <summary>
    /// Shows the pending message again (after it was hidden, for example by the question whether
    /// to skip the tutorial), or else moves on as far as the flags allow.
    /// </summary>
    public void UpdateTutorial()
    {
        if (_messagePending)
        {
            ShowMessage(_currentGuide.Steps[_currentStep]);
            return;
        }
        Advance();
    }

    /// <summary>
    /// Called when a message or dialog has been closed; a pending message is then confirmed and
    /// the guide moves on.
    /// </summary>
    public void ConfirmMessage()
    {
        if (!_messagePending)
        {
            return;
        }
        _messagePending = false;
        Advance();
    }

    public void RepositionMessage(tk2dBaseSprite.Anchor messagePosition, Vector2 messageOffset)
    {
        Message.Reposition(messagePosition, messageOffset);
    }

    private static string FlagName(string key, string subKey)
    {
        return string.IsNullOrEmpty(subKey) ? key : key + ":" + subKey;
    }

    private bool FlagsHold(List<TutorialFlaqReq> requirements)
    {
        foreach (TutorialFlaqReq req in requirements)
        {
            string value;
            if (!_flags.TryGetValue(FlagName(req.Key, req.Popup), out value) || value != req.Value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The first guide after the last one completed, or null when none is left.
    /// </summary>
    private Guide NextGuide()
    {
        if (_guides == null)
        {
            return null;
        }
        int lastCompleted = Managers.Player.TutorialSetting;
        return _guides.Find(guide => guide.ID > lastCompleted);
    }

    private void Advance()
    {
        // Events arrive before the guides are loaded; they are only recorded then.
        if (_guides == null)
        {
            return;
        }
        if (Managers.Player.TutorialSetting < 0)
        {
            EndGuide();
            return;
        }

        while (!_messagePending)
        {
            if (_currentGuide == null)
            {
                Guide next = NextGuide();
                if (next == null || !FlagsHold(next.Triggers))
                {
                    return;
                }
                _currentGuide = next;
                _currentStep = -1;
            }

            int nextStep = _currentStep + 1;
            if (nextStep >= _currentGuide.Steps.Count)
            {
                int completedID = _currentGuide.ID;
                EndGuide();
                Managers.Player.TutorialSetting = completedID;
                continue;
            }

            TutorialStep step = _currentGuide.Steps[nextStep];
            if (!FlagsHold(step.Requirements))
            {
                return;
            }
            _currentStep = nextStep;
            ShowStep(step);
        }
    }

    private void ShowStep(TutorialStep step)
    {
        ClearStep();

        if (step.Messages.Count > 0)
        {
            _messagePending = step.MessageConfirmRequired;
            ShowMessage(step);
        }

        foreach (TutorialHighlight highlight in step.Highlights)
        {
            Messenger<string>.Broadcast("TUTORIAL_HIGHLIGHT_ELEMENT", highlight.ID);
        }

        foreach (TutorialArrow arrow in step.Arrows)
        {
            TutorialArrowPrompt prompt = (TutorialArrowPrompt)Instantiate(ArrowPrompt);
            prompt.Prompt(arrow.TargetID);
            _arrows.Add(prompt);
        }
    }

    private void ShowMessage(TutorialStep step)
    {
        List<string> texts = new List<string>();
        foreach (MissionSpeechLine line in step.Messages)
        {
            texts.Add(line.Speech);
        }
        Message.OpenPopup(string.Join("\n", texts.ToArray()), step.MessageConfirmRequired, true);
        _messageShown = true;
    }

    /// <summary>
    /// Takes down what the current step shows: its message, highlights and arrows.
    /// </summary>
    private void ClearStep()
    {
        if (_messageShown)
        {
            Message.ClosePopup();
            _messageShown = false;
        }

        Messenger.Broadcast("TUTORIAL_DESELECT_ALL");

        foreach (TutorialArrowPrompt prompt in _arrows)
        {
            Destroy(prompt.gameObject);
        }
        _arrows.Clear();
    }

    private void EndGuide()
    {
        if (_currentGuide == null)
        {
            return;
        }
        ClearStep();
        _messagePending = false;
        _currentGuide = null;
        _currentStep = -1;
    }
}

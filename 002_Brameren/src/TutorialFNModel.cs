/*
 * Mirrors the player's tutorial progress from the Foxglove dataset and reports progress back to
 * the server. The profile section supplies the completed flag and current chapter, while
 * per-chapter sections keep TutorialOnDemandData in step. Chapter completions announced by
 * TutorialStepMessenger come in through OnChapterCompleted and go to either the main-chapter or
 * the on-demand server command. Local values are changed before each request is sent, so the game
 * reacts at once rather than waiting for the reply. Two console commands skip the tutorial or
 * reset on-demand progress.
 */
using Brameren;
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections.Generic;
using TSFoxgloveExtensions;
using FENRIREX;
using GalraTix;

/**
 * Handles the active tutorial chapter
 * This is for Tutorial access -- if we restart the game tutorial what chapter should we play? (eg if someone quit during a tutorial step)
 */
public class TutorialFNModel : BaseFoxgloveNetworkModel
{
    /// <summary>
    /// True once the whole tutorial is done; set from the profile, on finishing the last main
    /// chapter, or by TutorialSkip.
    /// </summary>
    public EventVariable<TutorialFNModel, bool> TutorialCompleted;
    /// <summary>
    /// Chapter to resume; StartChapter and SendCompleteMainTutorialChapter move it ahead of the
    /// server reply.
    /// </summary>
    public EventVariable<TutorialFNModel, TutorialChaptersIdentifier> TutorialChapter;
    /// <summary>
    /// Per on-demand chapter, whether it is completed or already triggered; a missing key means not
    /// yet seen.
    /// </summary>
    public Dictionary<TutorialChaptersIdentifier, bool> TutorialOnDemandData;
    public TutorialFNModel(Dataset userData) : base(userData)
    {
        TutorialCompleted = new EventVariable<TutorialFNModel, bool>(this);
        TutorialChapter = new EventVariable<TutorialFNModel, TutorialChaptersIdentifier>(this);
        TutorialOnDemandData = new Dictionary<TutorialChaptersIdentifier, bool>();
        // Chapter completions reported by TutorialStepMessenger reach OnChapterCompleted through
        // this subscription.
        TutorialStepMessenger.onChapterCompleted += OnChapterCompleted;

        // Registers the CommandHandler-tagged methods below as console commands.
        CommandHandlers.RegisterCommandHandlers(this);
    }
    
    public override void OnProfileChanged(DataSection ds)
    {
        int isCompleted;
        ds.Get("tutorial_completed", out isCompleted, 0);
        // Missing keys read as 0; only a stored 1 counts as completed, so 0 or 2 both give false.
        TutorialCompleted.value = isCompleted == 1;

        int chapter;
        ds.Get("tutorial_chapter", out chapter, 0);
        // A missing chapter reads as 0 and is cast straight to the enum.
        TutorialChapter.value = (TutorialChaptersIdentifier) chapter;
    }

    public override void OnSpecificSectionChange(SectionChange change, DataSection ds)
    {
        if (change == SectionChange.Added || change == SectionChange.Modified)
        {
            int chapter;
            // Each per-chapter section's id is the chapter number as text; sections with other ids
            // are ignored.
            if (!int.TryParse(ds.id, out chapter))
            {
                return;
            }

            int completed;
            ds.Get("completed", out completed, 0);

            TutorialChaptersIdentifier identifier = (TutorialChaptersIdentifier)chapter;

            bool isCompleted = completed == 1;

            // Added and Modified both add or overwrite, so repeated changes keep one entry per
            // chapter.
            if (!TutorialOnDemandData.ContainsKey(identifier))
            {
                TutorialOnDemandData.Add(identifier, isCompleted);
            }
            else
            {
                TutorialOnDemandData[identifier] = isCompleted;
            }
        }
        else if (change == SectionChange.Deleted)
        {
            int chapter;
            if (!int.TryParse(ds.id, out chapter))
            {
                return;
            }

            TutorialChaptersIdentifier identifier = (TutorialChaptersIdentifier)chapter;
            // Deleting forgets the chapter, so TriggerOnDemandTutorial may start it again.
            if (TutorialOnDemandData.ContainsKey(identifier))
            {
                TutorialOnDemandData.Remove(identifier);
            }
        }
        else if (change == SectionChange.Finish)
        {
        }
    }

    public void TriggerOnDemandTutorial(TutorialChaptersIdentifier identifier)
    {
        // Skips chapters marked true; an absent or false entry lets the chapter play.
        if (TutorialOnDemandData.ContainsKey(identifier) && TutorialOnDemandData[identifier])
        {
            return;
        }

        // Does not interrupt a tutorial that is already running.
        if (TutorialStepMessenger.IsInTutorial)
        {
            return;
        }

        // Add it locally first so it isn't constantly trying to get triggered
        TutorialOnDemandData[identifier] = true;

        // Loads with no callback; the local flag set above already stops repeat triggers.
        Singleton<TutorialStepMessenger>.Instance.LoadChapter(identifier, null);
    }

    // Starting chapter involves a FG call
    public void StartChapter(TutorialChaptersIdentifier identifier, Action callback)
    {
        // No server call or chapter change for on-demand chapters; the callback runs
        // synchronously.
        if (DataManager.TutorialChaptersModel.GetIsOnDemandTutorial(identifier))
        {
            // Starting on demand tutorials are handled locally by sending the finish message
            if (callback != null)
            {
                callback();
            }

            return;
        }

        // Outside LaunchScene the chapter is not recorded or sent; the caller still gets its
        // callback.
        if (!GalraTixManager.IsActiveScene("LaunchScene"))
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        // Set before the request, so listeners see the new chapter without waiting for the reply.
        TutorialChapter.value = identifier;
        
        UserData.Execute("tutorial start chapter",
        delegate (Json json)
        {
            json.Name("chapterIndex").Value((int)identifier);
        },
        delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            // The callback runs whether or not the server reported an error.
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void OnChapterCompleted(TutorialChaptersIdentifier identifier)
    {
        // None is not a real chapter and is ignored.
        if (identifier == TutorialChaptersIdentifier.None)
        {
            return;
        }

        bool isOnDemand = DataManager.TutorialChaptersModel.GetIsOnDemandTutorial(identifier);
        if (isOnDemand)
        {
            SendCompleteOnDemandTutorial(identifier);
        }
        else
        {
            SendCompleteMainTutorialChapter(identifier);
        }
    }

    private bool SendCompleteMainTutorialChapter(TutorialChaptersIdentifier identifier, Action<bool> callback = null)
    {
        // The next chapter is worked out locally; None means the chapter just finished was the
        // last.
        TutorialChaptersIdentifier nextChapter = DataManager.TutorialChaptersModel.GetNextChapter(identifier);
        if (nextChapter == TutorialChaptersIdentifier.None)
        {
            // Player completed the tutorial but our food hasn't updated yet
            // This will immediately give them the challenge stuff.
            TutorialCompleted.value = true;
        }

        // Moves ahead before the server replies; after the last chapter this becomes None.
        TutorialChapter.value = nextChapter;

        UserData.Execute("tutorial complete chapter",
        delegate (Json json)
        {
            json.Name("chapterIndex").Value((int)identifier);
        },
        delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            // A server error is logged and reported as false; local state already changed above is
            // not undone.
            if (string.IsNullOrEmpty(error) == false)
            {
                UnityEngine.Debug.LogError("tutorial complete chapter error = " + error);
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            int invalidChapter = 0;
            // The server flags a rejected chapter with invalid_chapter set to 1; any other value
            // or a missing key counts as accepted.
            if (recv.TryGetValue("invalid_chapter", out invalidChapter) && invalidChapter == 1)
            {
                UnityEngine.Debug.LogError("tutorial complete chapter: Invalid chapter! " + invalidChapter);
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }
            int newChapter = 0;
            int tutorialEnded = 0;

            recv.TryGetValue("new_chapter", out newChapter);
            recv.TryGetValue("tutorial_ended", out tutorialEnded);

            if (callback != null)
            {
                callback(true);
            }
        });

        // The return value only says the request was sent, not that it succeeded.
        return true;
    }

    private bool SendCompleteOnDemandTutorial(TutorialChaptersIdentifier identifier, Action<bool> callback = null)
    {
        // Change locally to reflect it immediately
        if (!TutorialOnDemandData.ContainsKey(identifier))
        {
            TutorialOnDemandData.Add(identifier, true);
        }
        else
        {
            TutorialOnDemandData[identifier] = true;
        }

        UserData.Execute("tutorial complete on demand",
        delegate (Json json)
        {
            json.Name("chapterIndex").Value((int)identifier);
        },
        delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {   
            // Reports true regardless of the error argument.
            if (callback != null)
            {
                callback(true);
            }
        });

        return true;
    }


    /// <summary>
    /// Console command: ends the running chapter, marks the tutorial complete on the server, then
    /// reloads into the Menu scene once any reply comes back.
    /// </summary>
    [CommandHandler(Name = "TutorialSkip")]
    void TutorialSkip()
    {
        // Stops the running chapter and marks the tutorial complete locally before the server is
        // told.
        Singleton<TutorialStepMessenger>.Instance.ForceStopTutorial();
        TutorialCompleted.value = true;
        UserData.Execute("tutorial force completed", delegate (Json json) 
        {
        }
        , delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            BPLoadProgressor.StartLoad("Menu");
            GalraTix.GalraTixManager.SwitchToTemplate(GalraTixSettings.Current, 
                SingleSceneSingleton<GalraTixSettings>.Instance.Menu,
                "GUI_LoadingScreen");
        });
    }
    
    [CommandHandler(Name = "TutorialResetOnDemand")]
    void TutorialResetOnDemand()
    {
        // Clearing first lets TriggerOnDemandTutorial replay any on-demand chapter right away,
        // before the server reset is confirmed; the reply is ignored.
        TutorialOnDemandData.Clear();
        UserData.Execute("tutorial reset on demand", delegate (Json json)
        {
        }
        , delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
        });
    }
}

/*
 * Shows reward popups one at a time from a persistent singleton, queuing any that arrive while one
 * is showing. PlayReward either launches a popup at once or queues its text and type.
 * OnRewardFeedbackEnded has to be called when a popup finishes: it launches the oldest queued
 * reward or clears the busy flag. A scene load treats the current popup as ended.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RewardFeedbackManager : MonoBehaviour {

    /// <summary>
    /// On first access, finds an instance in the scene or creates a persistent GameObject carrying
    /// one.
    /// </summary>
    public static RewardFeedbackManager instance
    {
        get
        {
            if (mInst == null)
            {
                mInst = FindObjectOfType(typeof(RewardFeedbackManager)) as RewardFeedbackManager;
                if (mInst == null)
                {
                    GameObject go = new GameObject("RewardFeedbackManager");
                    DontDestroyOnLoad(go);
                    mInst = go.AddComponent<RewardFeedbackManager>();
                }
            }
            return mInst;
        }
    }

    private static RewardFeedbackManager mInst;

    public enum ERewardType { None, Challenge, HiddenReward, UnlockedAttack, LostCrown, UnlockedCharacter }

    void Awake()
    {
        // The first instance is kept, and later duplicates destroy themselves.
        if (mInst == null || mInst == this)
        {
            mInst = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public GameObject rewardRootPrefab;

    private bool isPlayingReward;
    private string currentReward;

    /// <summary>
    /// Parallel to waitingRewardsTypes: index i in both lists is one queued reward, so add and
    /// remove them together.
    /// </summary>
    private List<string> waitingRewards = new List<string>();
    private List<ERewardType> waitingRewardsTypes = new List<ERewardType>();

    public void PlayReward(String text, ERewardType type)
    {
        if (isPlayingReward)
        {
            waitingRewards.Add(text);
            waitingRewardsTypes.Add(type);
        }
        else
        {
            LaunchReward(text, type);
            // Stays true until OnRewardFeedbackEnded finds the queue empty.
            isPlayingReward = true;
        }
    }

    public void OnRewardFeedbackEnded()
    {
        currentReward = null;

        if (waitingRewards.Count > 0)
        {
            // First in, first out: the oldest queued reward plays next, and isPlayingReward stays
            // true.
            LaunchReward(waitingRewards[0], waitingRewardsTypes[0]);
            waitingRewards.RemoveAt(0);
            waitingRewardsTypes.RemoveAt(0);
        }
        else
        {
            isPlayingReward = false;
        }
    }

    private void LaunchReward(string text, ERewardType type)
    {
        currentReward = text;

        SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.PopupAlert);

        GameObject rewardContainer = (GameObject)GameObject.Instantiate(rewardRootPrefab);

        // The prefab root needs a HiddenRewardPanel component for Init to be called.
        HiddenRewardPanel rewardPanel = rewardContainer.GetComponent<HiddenRewardPanel>();
        rewardPanel.Init(text, type);
    }

    void OnLevelWasLoaded(int level)
    {
        // Treats the showing popup as ended on a scene load so the queue advances instead of
        // stalling.
        if (currentReward != null)
        {
            OnRewardFeedbackEnded();
        }
    }
}

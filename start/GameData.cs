using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

// The game's data, which Unity would keep in assets and in the scenes' inspector values.
public static class GameData
{
    static Color Rgb(int hex, float a = 1f)
    {
        // Packed as 0xRRGGBB: 0x808080 gives 128/255, about 0.502, in each channel.
        return new Color((hex >> 16 & 255) / 255f, (hex >> 8 & 255) / 255f, (hex & 255) / 255f, a);
    }

    public static GameSettings Settings()
    {
        // Created in memory rather than loaded from an asset, so each call builds a new one.
        GameSettings s = ScriptableObject.CreateInstance<GameSettings>();
        s.name = "GameSettings";
        s.PerfectDistanceThreshold = 0.5f;
        s.PerfectEndPointDistance = 1f;
        s.PerfectCamSizes = new[] { 5f, 5.5f, 6f };
        s.NormalCamSize = 5f;
        s.MinimumScoreForContinue = 10;
        s.ContinueTime = 5f;
        s.NoThanksRevealTime = 2f;
        s.HeartbeatIntensity = 1.1f;
        s.HeartbeatTime = 1f;
        s.LevelUpTransitionCorrectionSpeed = 10f;
        s.BonusRubyButtonIncrease = 20;
        s.BonusRubyButtonShowPlayAmount = 4;
        s.CannotAffordColor = Rgb(0x808080);
        s.CanAffordLightColor = Rgb(0xFFE066);
        s.CanAffordDarkColor = Rgb(0xE0A800);
        // 86400 seconds is 24 hours.
        s.MarketRewardButtonResetSeconds = 86400;
        s.RandomUnlockPrice = 1500;
        // 900 seconds is 15 minutes.
        s.PlayerTargetSeconds = 900;
        s.BloomMin = 0f;
        s.BloomMax = 1f;
        s.TireTrailMin = Rgb(0x303030, 0.6f);
        s.TireTrailMax = Rgb(0xFF40C0, 0.6f);
        s.CarTrailMin = 0f;
        s.CarTrailMax = 2f;
        s.CarMarketAnimation = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        s.MaxCarAnimationHeight = 20f;
        s.CarMarketAnimationTime = 8f;
        s.InactiveColor = Rgb(0x4A4A5A);
        s.ActiveColor = Rgb(0x2F80ED);
        s.CompletedColor = Rgb(0x27AE60);
        s.SkippedColor = Rgb(0x9B9B9B);
        s.ActiveMissionTextColor = Color.white;
        s.ActiveMissionProgressColor = Rgb(0xFFD700);
        s.NonActiveMissionProgressColor = Rgb(0xB0B0B0);
        s.ActiveMissionProgressBackground = SceneTools.Sprite("ActiveMissionProgress");
        s.NonActiveMissionProgressBackground = SceneTools.Sprite("NonActiveMissionProgress");
        s.BaseSkipPrice = 50;
        s.IncrementalSkipPrice = 25;
        s.PlayCountToShowReview = 2;
        return s;
    }

    public static ReorderableListLevel Levels()
    {
        ReorderableListLevel levels = new ReorderableListLevel();
        // background, point text colour, points after which the road moves on to the level
        levels.List.Add(new RoadLevelDetails { BackgroundColor = Rgb(0x2E3A59), TextColor = Rgb(0xFFFFFF), PointToChange = 0 });
        levels.List.Add(new RoadLevelDetails { BackgroundColor = Rgb(0x5B2C6F), TextColor = Rgb(0xFFE0F0), PointToChange = 10 });
        levels.List.Add(new RoadLevelDetails { BackgroundColor = Rgb(0x1E8449), TextColor = Rgb(0xE0FFE0), PointToChange = 25 });
        levels.List.Add(new RoadLevelDetails { BackgroundColor = Rgb(0xA04000), TextColor = Rgb(0xFFF0D0), PointToChange = 45 });
        return levels;
    }

    public static ReorderableListCarSetup Cars()
    {
        ReorderableListCarSetup cars = new ReorderableListCarSetup();
        void Car(int id, string key, CarUnlockType type, int value)
        {
            // Key names both the sprite and the PlayerPrefs prefix of the car's saved progress, so
            // each Key must be unique.
            cars.List.Add(new CarSetup { Id = id, Key = key, Image = SceneTools.Sprite(key), UnlockType = type, ValueToUnlock = value });
        }
        // The only Free car, so it stays the selected car until the player picks another.
        Car(0, "CarStarter", CarUnlockType.Free, 0);
        Car(1, "CarRuby250", CarUnlockType.WithRubies, 250);
        Car(2, "CarRuby750", CarUnlockType.WithRubies, 750);
        Car(3, "CarRuby1500", CarUnlockType.WithRubies, 1500);
        Car(4, "CarVideo3", CarUnlockType.VideoWatch, 3);
        // Compared with the number of claimed daily cars: one claim unlocks CarDaily1, two unlock
        // CarDaily2.
        Car(5, "CarDaily1", CarUnlockType.DailyReward, 1);
        Car(6, "CarDaily2", CarUnlockType.DailyReward, 2);
        Car(7, "CarInstagramRuby", CarUnlockType.LikeSocial, 0);
        Car(8, "CarInstagramDeveloper", CarUnlockType.LikeSocial, 0);
        return cars;
    }

    public static List<Sprite> DailyCarImages()
    {
        // The same sprites, by key, as the two daily-reward cars.
        return new List<Sprite> { SceneTools.Sprite("CarDaily1"), SceneTools.Sprite("CarDaily2") };
    }

    public static List<int> DailyRewards()
    {
        return new List<int> { 25, 50, 75, 100, 200 };
    }

    public static ReorderableListBaseMission Missions()
    {
        ReorderableListBaseMission missions = new ReorderableListBaseMission();
        void Mission<T>(string name, string description, MissionsType type, bool persistent, bool additive, int target, int reward) where T : BaseMission
        {
            T mission = ScriptableObject.CreateInstance<T>();
            // The chained assignment sets both the Unity object name and the mission's Name.
            mission.name = mission.Name = name;
            mission.Description = description;
            mission.Type = type;
            mission.IsPersistent = persistent;
            mission.IsAdditive = additive;
            mission.Target = target;
            // Keys follow call order ("Mission1", "Mission2", ...), so reordering these calls
            // moves saved progress onto another mission.
            mission.SaveKey = "Mission" + (missions.List.Count + 1);
            mission.Reward = reward;
            missions.List.Add(mission);
        }
        Mission<BaseMission>("Ruby Hunter", "Collect 10 rubies", MissionsType.RubiesCollected, true, true, 10, 20);
        Mission<BaseMission>("Perfect Drifter", "Make 5 perfect turns", MissionsType.TotalPerfects, true, true, 5, 25);
        Mission<ExactValueMission>("Clean Start", "Start a game with exactly 3 perfect turns", MissionsType.ConsecInitialPerfects, false, true, 3, 30);
        Mission<MaxValueMission>("On a Roll", "Make 4 perfect turns in a row", MissionsType.MaxConsecPerfectCount, false, false, 4, 40);
        Mission<BaseMission>("Feverish", "Enter fever mode", MissionsType.TimesEnteredFever, true, true, 1, 50);
        Mission<BaseMission>("Ruby Hoarder", "Collect 50 rubies", MissionsType.RubiesCollected, true, true, 50, 60);
        Mission<MaxValueMission>("Unstoppable", "Make 6 perfect turns in a row", MissionsType.MaxConsecPerfectCount, false, false, 6, 80);
        Mission<BaseMission>("Fever Master", "Enter fever mode 5 times", MissionsType.TimesEnteredFever, true, true, 5, 100);
        return missions;
    }

    // One blank clip and one mixer group per AudioTypes value, in enum order: SoundManager indexes both by (int)AudioTypes.
    public static ReorderableList_AudioClip Clips()
    {
        ReorderableList_AudioClip clips = new ReorderableList_AudioClip();
        // Enum.GetNames orders names by value, so the indexes match (int)AudioTypes only while the
        // values run 0, 1, 2 with no gaps.
        clips.List.AddRange(Enum.GetNames(typeof(AudioTypes)).Select(n => SceneTools.Clip(n)));
        return clips;
    }

    public static ReorderableList_AudioMixerGroup Groups()
    {
        ReorderableList_AudioMixerGroup groups = new ReorderableList_AudioMixerGroup();
        groups.List.AddRange(Enum.GetNames(typeof(AudioTypes)).Select(Group));
        return groups;
    }

    public static AudioMixerGroup Group(string name)
    {
        return new AudioMixerGroup { name = name };
    }

    public static List<AudioClip> TireScreechClips()
    {
        return new List<AudioClip> { SceneTools.Clip("TireScreech1", 2f), SceneTools.Clip("TireScreech2", 2f) };
    }
}

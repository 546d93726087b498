/*
 * Converts game enums to and from strings for display or data exchange, and defines plain records.
 * FriendRecord derives its AlreadyTaken and IsActive flags by comparing stored times against
 * TimeUtility.UnixTs.
 */
using System;

public static class SummonTypeConversion {
    public static string ToUIString(SummonType summonType) {
        switch (summonType) {
            case SummonType.friend: return "Ally Jewels";
            case SummonType.premium: return "Magic Jewels";
            // Summon types other than friend and premium fall through to string.Empty.
            default: return string.Empty;
        }
    }
}

public class IAPDataModel {
    public IAPDataModel.Type type;
    public int id;
    public int quantity;
    public string androidSku;
    public string iosSku;

    public enum Type {
        Unknown,
        EnergyPotion,
        PremiumCurrency
    }

    public static Type TypeStringToEnum(string s) {
        switch (s) {
            case "energy_potion": return Type.EnergyPotion;
            case "premium_currency": return Type.PremiumCurrency;
            // Unrecognized or null strings map to Unknown rather than throwing.
            default: return Type.Unknown;
        }
    }

    public static string TypeEnumToString(Type t) {
        switch (t) {
            case Type.EnergyPotion: return "energy_potion";
            case Type.PremiumCurrency: return "premium_currency";
            // Unknown has no string form and yields null.
            default: return null;
        }
    }
}

public class FriendRecord : PlayerRecord {
    public int xp;
    public long lastActionTime;

    public bool AlreadyTaken {
        get {
            long status = -1;
            // An ally counts as taken only while its stored status is strictly later than now,
            // e.g. status 1000 at time 900 is taken, but at time 1000 it is not.
            return (Singleton<UserProfileManager>.instance.UserProfile.missionBlockedAllies.
                TryGetValue(id, out status) && status > TimeUtility.UnixTs);
        }
    }
    public bool IsActive {
        // The gap must be strictly less than DayInMilliseconds, so a gap of exactly that amount is
        // inactive.
        get { return (TimeUtility.UnixTs - lastActionTime) < (TimeUtility.DayInMilliseconds); }
    }
}

public class SceneDataModel {
    public SceneTransitionManager.Scene _scene;
    public SceneDataModel _previous;

    public string title;
    public object payload;
}

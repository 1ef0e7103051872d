/// <summary>
/// Static helpers that format numbers with thousands separators, parse space-separated data strings
/// into objects, and build a translated mine-and-floor label through DataManager.
/// </summary>
public class Services {

    public static string GetCommaString(double amount) {
        // The pattern groups thousands and shows no decimals, so 1234567.8 becomes "1,234,568"
        // where the culture uses commas, and zero shows as "0".
        return string.Format("{0:#,###0}", amount);
    }

    public static string GetCommaString(float amount) {
        return string.Format("{0:#,###0}", amount);
    }

    public static string GetCommaString(int amount) {
        return string.Format("{0:#,###0}", amount);
    }

    public static string GetCommaString(string amount) {
        return string.Format("{0:#,###0}", double.Parse(amount));
    }

    public static InMineral GetInMineral(string inMineralPack) {
        // Reads "name amount"; for example, "Iron 5" gives mineralName Iron and amount 5.
        string[] inMineralTokens = inMineralPack.Split(' ');
        if (inMineralTokens.Length > 0) {
            InMineral inMineral = new InMineral();
            inMineral.mineralName = inMineralTokens[0];
            inMineral.amount = int.Parse(inMineralTokens[1]);

            return inMineral;
        }
        else {
            return null;
        }
    }

    public static RewardItem GetRewardItem(string rewardPack) {
        string[] rewardItemTokens = rewardPack.Split(' ');
        if (rewardItemTokens.Length > 0) {
            RewardItem rewardItem = new RewardItem();
            rewardItem.itemName = rewardItemTokens[0];
            rewardItem.reward = int.Parse(rewardItemTokens[1]);
            rewardItem.chance = int.Parse(rewardItemTokens[2]);

            return rewardItem;
        }
        else {
            return null;
        }
    }

    public static string GetMineFloor(string mineFullName) {
        if (mineFullName.Length < 2) {
            return string.Empty;
        }
        // The last two characters are the floor. For example, "Mine03" gives the translation of
        // "Mine", a space, 3 once int.Parse drops the zero, and then the translated floor word.
        string mineName = mineFullName.Remove(mineFullName.Length - 2, 2);
        string floor = mineFullName.Remove(0, mineFullName.Length - 2);
        return DataManager.Instance.GetTranslation(mineName) + " " + int.Parse(floor) + DataManager.Instance.GetTranslation("Floor");
    }
}

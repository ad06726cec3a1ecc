/*
 * Models an oil reservoir under a License, created over Photon at the license centre and sized
 * from ReservoirData rows chosen by seismic layer and expected size. Its barrel ranges and drill
 * result are sent to other clients in OnPhotonSerializeView. Static helpers first spread
 * PotentialSize over all licenses from a map's resource distribution. They then spread
 * ExpectedSize over the licenses of one potential, turning percentages into counts, trimming or
 * padding them to the license count, and drawing without replacement. Expected-size distribution
 * filters on license.potentialSize, so the potential pass must run first. The remaining helpers
 * map sizes to display strings and colours.
 */
using System;
using System.Collections.Generic;
using Google2u;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Reservoir : Photon.MonoBehaviour
{
    /// <summary>
    /// x and y hold the shared lowestSize and highestSize bounds; only y is used, as the divisor
    /// for procentRange.
    /// </summary>
    [SerializeField] internal Vector2 minMaxRange;
    /// <summary>
    /// Barrel range for this reservoir from its ReservoirData row, optionally deep-water scaled; it
    /// is zero when the hit layer is not a real reservoir.
    /// </summary>
    [SerializeField] internal Vector2 sizeRange;
    /// <summary>
    /// sizeRange expressed as a fraction of minMaxRange.y.
    /// </summary>
    [SerializeField] internal Vector2 procentRange;
    /// <summary>
    /// Set by SetDrillResult and serialized to other clients.
    /// </summary>
    [SerializeField] internal float totalBarrels = 0f;
    /// <summary>
    /// Shown in ToString but not part of OnPhotonSerializeView.
    /// </summary>
    internal float totalBarrelsPrDay = 0f;
    /// <summary>
    /// Static and rewritten by every SetupReservoir call, so all reservoirs share the most recent
    /// values.
    /// </summary>
    public static int lowestSize;
    public static int highestSize;
    private static ReservoirData resData;
    public License license;

    /// <summary>
    /// Spawns the "Reservoir" prefab over Photon at the license centre, parents it to the license,
    /// sizes it and records the license that OnPhotonSerializeView will send by name.
    /// </summary>
    public static Reservoir CreateReservoir(ExpectedSize size, SeismicLevelData.AlphaLayer alphaLayerHit,
        bool deepWater, License license)
    {
        var go = PhotonNetwork.Instantiate("Reservoir", license.centerPosition, Quaternion.identity, 0);
        go.transform.parent = license.transform;
        var reservoir = go.GetComponent<Reservoir>();
        reservoir.SetupReservoir(size, alphaLayerHit, deepWater);
        reservoir.license = license;
        return reservoir;
    }


    public void SetupReservoir(ExpectedSize size, SeismicLevelData.AlphaLayer alphaLayerHit,
        bool deepWater)
    {
        // Takes the global bounds from the ReservoirLow row's _veryLowMin and the ReservoirHigh
        // row's _veryLowMax. It then picks the range from the layer's row and size.
        resData = ReservoirData.Instance;

        lowestSize = resData.GetRow(ReservoirData.rowIds.ReservoirLow)._veryLowMin;
        highestSize = resData.GetRow(ReservoirData.rowIds.ReservoirHigh)._veryLowMax;

        minMaxRange.x = lowestSize;
        minMaxRange.y = highestSize;

        if (SeismicLevelData.IsRealReservoir(alphaLayerHit))
        {
            ReservoirData.rowIds dataRow = GetDataRowFromAlpha(alphaLayerHit);
            sizeRange = GetRangeFromExpectedSize(size, dataRow, deepWater);
        }
        else
        {
            Debug.LogWarning(" No Reservoir Found:" + alphaLayerHit);
            sizeRange = Vector2.zero;
        }

        // For example, a sizeRange of (100, 300) with minMaxRange.y of 600 gives a procentRange of
        // (0.1667, 0.5).
        float span = 1f / minMaxRange.y;
        procentRange = new Vector2(sizeRange.x, sizeRange.y);
        procentRange *= span;
    }

    public void Remove()
    {
        // Destroys through the PhotonView so the network copies are removed as well.
        PhotonNetwork.Destroy(this.GetComponent<PhotonView>());
    }


    private Vector2 GetRangeFromExpectedSize(ExpectedSize size, ReservoirData.rowIds row, bool deepWater)
    {
        Vector2 realRange;
        realRange = new Vector2();
        // Picks the min/max pair for the given size from the row; None or any unlisted size gives
        // (0, 0).
        ReservoirDataRow dataRow = resData.GetRow(row);

        switch (size)
        {
            case ExpectedSize.VeryLow:
                realRange.x = dataRow._veryLowMin;
                realRange.y = dataRow._veryLowMax;
                break;
            case ExpectedSize.Low:
                realRange.x = dataRow._lowMin;
                realRange.y = dataRow._lowMax;
                break;
            case ExpectedSize.Medium:
                realRange.x = dataRow._mediumMin;
                realRange.y = dataRow._mediumMax;
                break;
            case ExpectedSize.High:
                realRange.x = dataRow._highMin;
                realRange.y = dataRow._highMax;
                break;
            case ExpectedSize.VeryHigh:
                realRange.x = dataRow._veryHighMin;
                realRange.y = dataRow._veryHighMax;
                break;
            default:
                realRange.x = 0;
                realRange.y = 0;
                break;
        }

        // Deep water scales both ends by the row's multiplier; with 2, a (100, 300) range becomes
        // (200, 600).
        if (deepWater)
        {
            realRange.x *= dataRow._reservoirSizeDeepMultipier;
            realRange.y *= dataRow._reservoirSizeDeepMultipier;
        }

        return realRange;
    }

    /// <summary>
    /// Linearly interpolates inside sizeRange: with (100, 300) and 0.5, totalBarrels is round(0.5 *
    /// 200) + 100 = 200; 0 gives the minimum and 1 the maximum.
    /// </summary>
    public void SetDrillResult(float bestDrillPercent)
    {
        float totalSpan = sizeRange.y - sizeRange.x;
        totalBarrels = Mathf.RoundToInt(bestDrillPercent*totalSpan);
        totalBarrels += sizeRange.x;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The read branch must consume the same fields in the same order: license name,
        // minMaxRange, sizeRange, procentRange, totalBarrels.
        if (stream.isWriting)
        {
            string licenseName = license.name;
            stream.Serialize(ref licenseName);
            stream.Serialize(ref minMaxRange);
            stream.Serialize(ref sizeRange);
            stream.Serialize(ref procentRange);
            stream.Serialize(ref totalBarrels);
        }
        else
        {
            string licenceName = string.Empty;
            stream.Serialize(ref licenceName);
            // Finds the local license with the sent name, registers this reservoir on it and
            // reparents to it; if no name matches, license keeps its previous value.
            foreach (var license in LicenseMap.Instance.licenses)
            {
                if (license.name == licenceName)
                {
                    license.SetReservoir(this);
                    this.transform.parent = license.transform;
                    this.license = license;
                    break;
                }
            }
            stream.Serialize(ref minMaxRange);
            stream.Serialize(ref sizeRange);
            stream.Serialize(ref procentRange);
            stream.Serialize(ref totalBarrels);
        }
    }

    public override string ToString()
    {
        return base.ToString() + " size:" + sizeRange + " total:" + totalBarrels + " prDay:" + totalBarrelsPrDay +
               "\n minMaxRange:" + minMaxRange + " procentRange:" + procentRange;
    }

    /// <summary>
    /// Order runs from no reservoir to the largest; the range, string and colour switches below
    /// each handle every member.
    /// </summary>
    public enum ExpectedSize
    {
        None,
        VeryLow,
        Low,
        Medium,
        High,
        VeryHigh
    }

    public enum PotentialSize
    {
        None,
        Low,
        Medium,
        High,
    }


    /// <summary>
    /// Returns the licenses whose potentialSize matches, sets each one's price (deep water uses
    /// GameBalance's multiplier), and gives each a random ExpectedSize. The sizes are drawn without
    /// replacement from a pool that mirrors the distribution percentages.
    /// </summary>
    public static List<License> CalculateLicenseDistribution(PotentialSize potentialSize, License[] allLinceses,
        int licensePrice)
    {
        List<License> oilFields = new List<License>();
        foreach (var license in allLinceses)
        {
            if (license.potentialSize == potentialSize)
            {
                oilFields.Add(license);
                license.price = license.deepWater
                    ? (int) (licensePrice*GameBalance.Instance.deepWaterLicensePriceMultiplier)
                    : licensePrice;
            }
        }

        var sizes = new List<ExpectedSize>();
        int[] procentChance;
        ExpectedSize[] differentSize;
        GetDistributionLists(potentialSize, out procentChance, out differentSize);
        for (int i = 0; i < procentChance.Length; i++)
        {

            // Percent becomes a count for this license set; with 5 Low-potential fields and
            // weights 20/40/40, that is 1, 2 and 2.
            procentChance[i] = Mathf.RoundToInt((oilFields.Count/100f)*procentChance[i]);


        }

        for (int i = 0; i < procentChance.Length; i++)
        {

            for (int a = 0; a < procentChance[i]; a++)
            {
                sizes.Add(differentSize[i]);
            }
        }
        // When rounding overshoots, the excess is removed from the front of the pool, which holds
        // the smallest sizes.
        int diff = sizes.Count - oilFields.Count;

        for (int i = 0; i < diff; i++)
        {
            sizes.RemoveAt(0);
        }

        // When rounding falls short, the pool is padded from the end of differentSize backwards,
        // largest size first; 6 fields at 20/40/40 give 1+2+2 = 5, so one Medium is added.
        diff = oilFields.Count - sizes.Count;

        for (int i = 0; i < diff; i++)
        {
            sizes.Add(differentSize[differentSize.Length - i - 1]);
        }

        // Each license takes a random pool entry, which is then removed so the counts are used up
        // rather than re-rolled.
        foreach (License license in oilFields)
        {
            int r = Random.Range(0, sizes.Count - 1);
            license.expectedSize = sizes[r];
            sizes.RemoveAt(r);
        }

        return oilFields;
    }

    /// <summary>
    /// Same count, trim, pad and draw scheme as above, applied to PotentialSize over every license
    /// in the array.
    /// </summary>
    public static void CalculateLicensePotentialDistribution(MapResourceDistribution mapResourceDistribution,
        License[] allLinceses)
    {
        var sizes = new List<PotentialSize>();
        int[] procentChance;
        PotentialSize[] differentSize;
        GetDistributionLists(mapResourceDistribution, out procentChance, out differentSize);
        for (int i = 0; i < procentChance.Length; i++)
        {

            // For example, 9 licenses at 30/40/30 give 3, 4 and 3 = 10, so one Low is trimmed from
            // the front of the pool.
            procentChance[i] = Mathf.RoundToInt((allLinceses.Length/100f)*procentChance[i]);


        }

        for (int i = 0; i < procentChance.Length; i++)
        {

            for (int a = 0; a < procentChance[i]; a++)
            {
                sizes.Add(differentSize[i]);
            }
        }
        int diff = sizes.Count - allLinceses.Length;

        for (int i = 0; i < diff; i++)
        {
            sizes.RemoveAt(0);
        }

        diff = allLinceses.Length - sizes.Count;

        for (int i = 0; i < diff; i++)
        {
            sizes.Add(differentSize[differentSize.Length - i - 1]);
        }

        foreach (License license in allLinceses)
        {
            int r = Random.Range(0, sizes.Count - 1);
            license.potentialSize = sizes[r];
            sizes.RemoveAt(r);
        }
    }

    /// <summary>
    /// Per-band weights used by GetExpectedSize, in the order of its differentSize arrays.
    /// </summary>
    private static int[] lowProcentChance = {20, 40, 40};
    private static int[] mediumProcentChance = {20, 50, 30};
    private static int[] highProcentChance = {10, 50, 40};

    /// <summary>
    /// Rolls one ExpectedSize from three bands centred on the potential. The middle band is the
    /// fallback when the chance arrays do not match.
    /// </summary>
    public static ExpectedSize GetExpectedSize(PotentialSize potentialSize)
    {
        ExpectedSize[] differentSize;
        int[] procentChance;
        ExpectedSize size;
        switch (potentialSize)
        {
            case PotentialSize.None:
                return ExpectedSize.None;
            case PotentialSize.Low:
                differentSize = new[] {ExpectedSize.VeryLow, ExpectedSize.Low, ExpectedSize.Medium};
                procentChance = lowProcentChance;
                size = ExpectedSize.Low;
                break;
            case PotentialSize.Medium:
                differentSize = new[] { ExpectedSize.Low, ExpectedSize.Medium, ExpectedSize.High };
                procentChance = mediumProcentChance;
                size = ExpectedSize.Medium;
                break;
            case PotentialSize.High:
                differentSize = new[] { ExpectedSize.Medium, ExpectedSize.High, ExpectedSize.VeryHigh };
                procentChance = highProcentChance;
                size = ExpectedSize.High;
                break;
            default:
                Debug.LogError("Unhandled case:" + potentialSize);
                return ExpectedSize.None;
        }

        if (differentSize.Length != procentChance.Length)
        {
            Debug.LogError("different sizes does not match the chances for " + potentialSize + ", abort!");
            return size;
        }

        // r is 0 to 99 and the bounds are inclusive; for Low, r 0–20 gives VeryLow, 21–60 gives
        // Low and 61–99 gives Medium, because the earlier band takes the shared boundary.
        int r = Random.Range(0, 100);
        int from = 0;
        for (int i = 0; i < differentSize.Length; i++)
        {
            var to = from + procentChance[i];
            if (r >= from && r <= to)
            {
                size = differentSize[i];
                break;
            }
            from += procentChance[i];
        }
        return size;
    }

    public static string ExpectedSizeToPrettyString(ExpectedSize expectedSize)
    {
        switch (expectedSize)
        {
            case ExpectedSize.None:
                return GUIString.ExpectedSizeReservoirNone;
            case ExpectedSize.VeryLow:
                return GUIString.ExpectedSizeReservoirVeryLow;
            case ExpectedSize.Low:
                return GUIString.ExpectedSizeReservoirLow;
            case ExpectedSize.Medium:
                return GUIString.ExpectedSizeReservoirMedium;
            case ExpectedSize.High:
                return GUIString.ExpectedSizeReservoirHigh;
            case ExpectedSize.VeryHigh:
                return GUIString.ExpectedSizeReservoirVeryHigh;
            default:
                // Values outside the enum fall back to the literal "_None" rather than a localized
                // string.
                return "_None";
        }
    }

    public static string PotentialSizeToPrettyString(PotentialSize potentialSize)
    {
        switch (potentialSize)
        {
            case PotentialSize.None:
                return GUIString.PotentialSizeReservoirNone;
            case PotentialSize.Low:
                return GUIString.PotentialSizeReservoirLow;
            case PotentialSize.Medium:
                return GUIString.PotentialSizeReservoirMedium;
            case PotentialSize.High:
                return GUIString.PotentialSizeReservoirHigh;
            default:
                return "_None";
        }
    }

    /// <summary>
    /// Shared red, orange and green used by both colour mappers.
    /// </summary>
    private static Color ColorLow = new Color32(235, 28, 35, 255);
    private static Color ColorMedium = new Color32(246, 146, 30, 255);
    private static Color ColorHigh = new Color32(55, 179, 73, 255);

    public static Color PotentialSizeToPrettyColor(PotentialSize potentialSize)
    {
        switch (potentialSize)
        {
            case PotentialSize.Low:
                return ColorLow;
            case PotentialSize.Medium:
                return ColorMedium;
            case PotentialSize.High:
                return ColorHigh;
            case PotentialSize.None:
                return Color.white;
            default:
                Debug.LogError(" missing color for:" + potentialSize);
                return Color.white;
        }
    }

    /// <summary>
    /// Folds five sizes into three colours: VeryLow and Low are red, High and VeryHigh are green.
    /// None is black, while PotentialSize.None is white.
    /// </summary>
    public static Color ExpectedSizeToColor(ExpectedSize expectedSize)
    {
        switch (expectedSize)
        {
            case ExpectedSize.VeryLow:
                return ColorLow;
            case ExpectedSize.Low:
                return ColorLow;
            case ExpectedSize.Medium:
                return ColorMedium;
            case ExpectedSize.High:
                return ColorHigh;
            case ExpectedSize.VeryHigh:
                return ColorHigh;
            case ExpectedSize.None:
                return Color.black;
            default:
                Debug.LogError(" missing color for:" + expectedSize);
                return Color.black;
        }
    }

    /// <summary>
    /// Returns parallel arrays of sizes and percentages for one potential. The percentages add to
    /// 100 in each case.
    /// </summary>
    private static void GetDistributionLists(PotentialSize potentialSize, out int[] procentChance,
        out ExpectedSize[] differentSize)
    {
        // Default for None: one entry holding the enum's default, ExpectedSize.None, at 100
        // percent.
        differentSize = new ExpectedSize[1];
        procentChance = new[] {100};
        switch (potentialSize)
        {
            case PotentialSize.Low:
                differentSize = new[] {ExpectedSize.VeryLow, ExpectedSize.Low, ExpectedSize.Medium};
                procentChance = new[] {20, 40, 40};
                break;
            case PotentialSize.Medium:
                // Smaller sizes listed with weight 0 produce zero pool entries, but they still
                // shift which sizes the padding step picks from the end.
                differentSize = new[] {ExpectedSize.VeryLow, ExpectedSize.Low, ExpectedSize.Medium, ExpectedSize.High};
                procentChance = new[] {0, 20, 50, 30};
                break;
            case PotentialSize.High:
                differentSize = new[]
                {
                    ExpectedSize.VeryLow, ExpectedSize.Low, ExpectedSize.Medium, ExpectedSize.High, ExpectedSize.VeryHigh
                };
                procentChance = new[] {0, 0, 10, 50, 40};
                break;
            case PotentialSize.None:
                break;
            default:
                Debug.LogError("Unhandled case:" + potentialSize);
                break;
        }
        if (differentSize.Length != procentChance.Length)
        {
            Debug.LogError("different sizes do not match the chances for " + potentialSize + ", abort!");
        }
    }

    /// <summary>
    /// Returns low/medium/high weights for the map's distribution.
    /// </summary>
    private static void GetDistributionLists(MapResourceDistribution mapResourceDistribution, out int[] procentChance,
        out PotentialSize[] differentSize)
    {
        differentSize = new[] {PotentialSize.Low, PotentialSize.Medium, PotentialSize.High};
        // An unhandled distribution keeps the single 100 entry, so the length check below logs a
        // mismatch but the arrays are still returned.
        procentChance = new[] {100};
        switch (mapResourceDistribution)
        {
            case MapResourceDistribution.MapResourceDistributionLow:
                procentChance = new[] {60, 30, 10};
                break;
            case MapResourceDistribution.MapResourceDistributionMedium:
                procentChance = new[] {30, 40, 30};
                break;
            case MapResourceDistribution.MapResourceDistributionHigh:
                procentChance = new[] {20, 30, 50};
                break;
            default:
                Debug.LogError("Unhandled case:" + mapResourceDistribution);
                break;
        }
        if (differentSize.Length != procentChance.Length)
        {
            Debug.LogError("different sizes do not match the chances for " + mapResourceDistribution + ", abort!");
        }
    }

    /// <summary>
    /// Only the three reservoir layers map to data rows; every other layer gives rowIds.None.
    /// </summary>
    private ReservoirData.rowIds GetDataRowFromAlpha(SeismicLevelData.AlphaLayer alphaLayer)
    {
        switch (alphaLayer)
        {
            case SeismicLevelData.AlphaLayer.ReservoirLow:
                return ReservoirData.rowIds.ReservoirLow;
            case SeismicLevelData.AlphaLayer.ReservoirMedium:
                return ReservoirData.rowIds.ReservoirMedium;
            case SeismicLevelData.AlphaLayer.ReservoirHigh:
                return ReservoirData.rowIds.ReservoirHigh;
            default:
                return ReservoirData.rowIds.None;
        }
    }
}

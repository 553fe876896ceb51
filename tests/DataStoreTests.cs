/*
 * Checks that DataStore reads back strings, longs, ints and floats, gives null, zero or a passed
 * default for unset keys, and empties on Clear.
 */
using Xunit;

public class DataStoreTests
{
    [Fact]
    public void DataStoreReadsBackWhatItKeepsGivesDefaultsAndClears()
    {
        DataStore.Clear();
        DataStore.SetString("Name", "Burnout");
        // Five billion is beyond int range, so reading it back checks that SetLong keeps the full
        // value.
        DataStore.SetLong("Cash", 5000000000L);
        DataStore.SetInt("Wins", 19);
        DataStore.SetFloat("Best", 7.25f);

        Assert.Equal(("Burnout", 5000000000L, 19, 7.25f),
            (DataStore.GetString("Name"), DataStore.GetLong("Cash"), DataStore.GetInt("Wins"), DataStore.GetFloat("Best")));
        Assert.Equal((null, 0L, 0, 0f), (DataStore.GetString("Unset"), DataStore.GetLong("Unset"), DataStore.GetInt("Unset"), DataStore.GetFloat("Unset")));
        Assert.Equal(("none", 3, 1.5f), (DataStore.GetString("Unset", "none"), DataStore.GetInt("Unset", 3), DataStore.GetFloat("Unset", 1.5f)));

        DataStore.Clear();
        Assert.Null(DataStore.GetString("Name"));
    }
}

/*
 * Writes small text files into a Resources folder beside the test binaries and reads them back
 * through ConfigReader by name. The first test checks that keys match whatever their case, that a
 * comment line and a key with no value never become entries, and that a flag, a float and two- and
 * three-number vectors are parsed. The second test shows that a file that does not exist simply
 * leaves every key absent. The third test checks that dotted decimals still parse while the
 * thread's culture writes decimal commas, and it restores that culture afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class ConfigReaderTests : GameTest
{
    [Fact]
    public void ReadsATextFileFromResources()
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        Directory.CreateDirectory(folder);
        // The lines cover the edge cases the assertions check: a leading comment, a key with no
        // value, a value of 1 read as a bool, and vectors given as two and three space-separated
        // numbers.
        File.WriteAllText(Path.Combine(folder, "ConfigReaderTest.txt"),
            "# comment 5\nWalkSpeed 2.5\nnovalue\nCanJump 1\nOffset 1.5 2\nStart 1 2 3\n");

        // The reader gets the bare name, with no folder and no .txt extension.
        ConfigReader reader = new ConfigReader("ConfigReaderTest");

        Assert.True(reader.IsPresent("walkspeed"));
        Assert.Equal(2.5f, reader.GetFloatValue("WALKSPEED"));
        Assert.False(reader.IsPresent("#"));
        Assert.False(reader.IsPresent("novalue"));
        Assert.True(reader.GetBoolValue("canjump"));
        Assert.Equal(new Vector2(1.5f, 2f), reader.GetVector2Value("offset"));
        Assert.Equal(new Vector3(1, 2, 3), reader.GetVector3Value("start"));
    }

    [Fact]
    public void AMissingFileLeavesEverythingAbsent()
    {
        Assert.False(new ConfigReader("NoSuchConfig").IsPresent("walkspeed"));
    }

    [Fact]
    public void ReadsDottedDecimalsWhereTheMachineWritesDecimalCommas()
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "ConfigReaderCommaTest.txt"), "WalkSpeed 2.5\nOffset 1.5 2\nStart 0.5 1 1.5\n");
        CultureInfo previous = CultureInfo.CurrentCulture;
        // Under de-DE the dot is a group separator, so a culture-dependent parse of 2.5 would not
        // give 2.5; the asserts show ConfigReader parses the same way whatever the machine's
        // culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            ConfigReader reader = new ConfigReader("ConfigReaderCommaTest");
            Assert.Equal(2.5f, reader.GetFloatValue("walkspeed"));
            Assert.Equal(new Vector2(1.5f, 2f), reader.GetVector2Value("offset"));
            Assert.Equal(new Vector3(0.5f, 1f, 1.5f), reader.GetVector3Value("start"));
        }
        finally
        {
            // Restored in finally so that a failed assert does not leave de-DE on the thread for
            // tests that run after this one.
            CultureInfo.CurrentCulture = previous;
        }
    }
}

using System.IO;
using System.Xml.Serialization;
using Xunit;
using Zennevia.Collections;
using Zennevia.Modules.Settings.ViewModels;

namespace Zennevia.Tests
{
    // Zennevia.Settings, Zennevia.Modules.Settings, Zennevia.Modules.ToolBar: the themes sections round trip. The settings
    // controls, SettingsFactory, the settings view model, view and module, UnityConverter and the
    // toolbar view model name PresentationCore or ClickOnce types and do not load under Mono: they
    // are only built. PListParser and FormatBytes are covered in CoreTests.
    public class SettingsTests
    {
        [Fact]
        public void SectionStatesRoundTripAsTheUserSettingStoresThem()
        {
            ThemesSections sections = new ThemesSections
            {
                { "theme1", new SerializableDictionary<string, SectionDetails> { { "Text", new SectionDetails { Name = "Text", IsExpanded = true } }, { "Colors", new SectionDetails { Name = "Colors" } } } },
                { "theme2", new SerializableDictionary<string, SectionDetails> { { "Text", new SectionDetails { Name = "Text" } } } }
            };
            // The user setting Sections (Zennevia.Modules.Settings/Properties/Settings.Designer.cs) has no string
            // converter, so the settings provider stores it with XmlSerializer.
            XmlSerializer serializer = new XmlSerializer(typeof(ThemesSections));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, sections);

            ThemesSections copy = (ThemesSections)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal(new[] { "theme1", "theme2" }, copy.Keys);
            Assert.Equal(new[] { "Text", "Colors" }, copy["theme1"].Keys);
            Assert.True(copy["theme1"]["Text"].IsExpanded);
            Assert.False(copy["theme1"]["Colors"].IsExpanded);
            Assert.Equal("Colors", copy["theme1"]["Colors"].Name);
            Assert.False(copy["theme2"]["Text"].IsExpanded);
        }
    }
}

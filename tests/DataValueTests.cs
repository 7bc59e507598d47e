/*
 * Checks value equality, operators and ToString of SettingItem, AlertErrorInformation and
 * PossibleValues, without any server.
 */
using System.Collections.Generic;
using Ixvera.IFace.Rcmmi;
using Xunit;

public class DataValueTests
{
	[Fact]
	public void SettingItemsCompareByValue()
	{
		SettingItem item = new SettingItem { Key = "k", Value = null };

		Assert.True(item == new SettingItem { Key = "k", Value = null });
		// A null value and an empty value are different, and ToString prints null as 'none'.
		Assert.True(item != new SettingItem { Key = "k", Value = "" });
		Assert.False(item.Equals(null));
		Assert.Equal("SettingItem; key=k; value='none'", item.ToString());
	}

	[Fact]
	public void AlertErrorInformationsCompareByValue()
	{
		AlertErrorInformation alert = new AlertErrorInformation { AlertCode = "1", SeverityLevelCritical = true, Group = null };

		Assert.True(alert == new AlertErrorInformation(alert));
		Assert.True(alert.Equals(new AlertErrorInformation(alert)));
		// A copy equals its source until a single field changes.
		Assert.True(alert != new AlertErrorInformation(alert) { SeverityLevelCritical = false });
		// Unset TrainingLevel and Description print empty, unlike the null Group, which prints
		// 'none'.
		Assert.Equal("AlertErrorInformation; alert_code=1; severity_level_critical=True; training_level=; group='none'; description=", alert.ToString());
	}

	[Fact]
	public void PossibleValuesCompareTheirNestedLists()
	{
		PossibleValues values = new PossibleValues { SubKeys = new List<string> { "a" }, Values = new List<List<string>> { new List<string> { "1" }, null } };

		Assert.True(values == new PossibleValues { SubKeys = new List<string> { "a" }, Values = new List<List<string>> { new List<string> { "1" }, null } });
		Assert.True(values != new PossibleValues { SubKeys = new List<string> { "a" }, Values = new List<List<string>> { new List<string> { "2" }, null } });
		// Equality compares the inner lists by content, including a null inner list, and a null
		// SubKeys differs from a filled one.
		Assert.True(values != new PossibleValues { SubKeys = null, Values = values.Values });
		Assert.False(values.Equals(new PossibleValues()));
		Assert.Equal("PossibleValues; sub_keys='none'; values='none'", new PossibleValues { SubKeys = null, Values = null }.ToString());
	}
}

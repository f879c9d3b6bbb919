/*
 * Checks, with xUnit, the paging that the loaded plug-in adds to one ammo station, driving the
 * station through the Host helpers as a user would. The plug-in is loaded once by the static
 * constructor, while each test gets a new station and freshly filled ammo data. Type 0 is shown 7
 * classes to a page, so its 20 classes make three pages and 70 make ten; type 1's four classes
 * hide the footer. Private station fields are read and set through Traverse.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using FistVR;
using HarmonyLib;
using TnH_Ammo_Pages;
using UnityEngine;
using Xunit;

// The tests share the static ammo data and one loaded plug-in.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
	public class StationTests {
		private readonly TNH_AmmoReloader2 station = Host.BuildStation();

		// Loaded once per process, as the host does; a second load would patch twice.
		static StationTests() {
			new GameObject("Plug-ins").AddComponent<Plugin>();
		}

		/// <summary>
		/// Runs before each test, so a test that calls FillAmmo(70) leaves no larger list behind
		/// for the next.
		/// </summary>
		public StationTests() {
			Host.FillAmmo(20);
		}

		private int Field(string name) {
			return Traverse.Create(station).Field(name).GetValue<int>();
		}

		private bool FooterShown {
			get { return Host.Footer(station).gameObject.activeSelf; }
		}

		private string Slots() {
			return string.Join(" ", Host.Footer(station).GetComponentsInChildren<FVRPointableButton>(false).Select(Host.Label));
		}

		private string Row(int row) {
			return station.AmmoTokenFields[row].text;
		}

		[Fact]
		public void LoadingPatchesTheThreeStationMethods() {
			foreach (var name in new[] { "RefreshDisplayWithType", "Button_ClassIndex", "ClearTypeDisplay" }) {
				Assert.Contains(Plugin.Id, Harmony.GetPatchInfo(AccessTools.Method(typeof(TNH_AmmoReloader2), name)).Owners);
			}
		}

		[Fact]
		public void ManyClassesArePagedAndFewHideTheFooter() {
			Host.Show(station, 0);
			Assert.Equal("< 1 2 3 >", Slots());
			Assert.Equal("", Row(7));
			Assert.False(station.AmmoTokenButtons[7].enabled);
			Assert.False(station.AmmoTokenButtons[7].GetComponent<BoxCollider>().enabled);
			Host.ClickPage(station, 2);
			Host.ClickRow(station, 3);
			Host.ClickRow(station, 2);
			// Page 2 starts at class 7, which costs 1*(7%3+1) = 2; class 8 is even and free, class
			// 9 costs 1 and waits for a second click, and class 10 was selected by the click on
			// row 3.
			Assert.Equal(new[] { "[Buy (2)] Class 7", "Class 8", "[Confirm Purchase?] Class 9", "[Selected] Class 10" }, Enumerable.Range(0, 4).Select(Row));
			Host.Show(station, 1);
			Assert.False(FooterShown);
		}

		[Fact]
		public void RowClickSelectsTheClassOnThePage() {
			Host.Show(station, 0);
			Host.ClickPage(station, 2);
			Host.ClickRow(station, 3);
			Assert.Equal(10, Field("m_selectedClass"));
			Host.ClickPage(station, 8);
			// Row 6 of page 3 would be class 20, one past the 20 classes, so the click goes
			// through but the selection stays at 10.
			Assert.True(Host.ClickRow(station, 6));
			Assert.Equal(10, Field("m_selectedClass"));
		}

		[Fact]
		public void PageChangeDropsAPendingPurchaseAndChirps() {
			Host.FillAmmo(70);
			Host.Show(station, 0);
			Host.ClickRow(station, 1);
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut(output);
			Assert.True(Host.ClickPage(station, 8));
			Console.SetOut(console);
			Assert.Equal(-1, Field("m_confirmingClass"));
			Assert.Equal(0, Field("m_numTokensSelected"));
			Assert.Contains("UIChirp", output.ToString());
			Assert.True(Host.ClickPage(station, 6));
			// Class 63 is the first on page 10, after nine pages of 7; being odd and divisible by
			// 3, it costs 1.
			Assert.Equal("[Buy (1)] Class 63", Row(0));
			Assert.Equal("< 1 ... 7 8 9 10 >", Slots());
			Assert.False(Host.ClickPage(station, 2));
			Assert.False(Host.ClickPage(station, 6));
		}

		[Fact]
		public void ClearingHidesTheFooterAndRestoresTheLastRow() {
			Host.Show(station, 0);
			station.ClearTypeDisplay();
			Assert.False(FooterShown);
			Assert.True(station.AmmoTokenButtons[7].GetComponent<BoxCollider>().enabled);
		}

		[Fact]
		public void FooterSlotsKeepTheEndsAndAWindowAroundThePage() {
			Host.FillAmmo(70);
			foreach (var (selected, slots) in new[] { (0, "< 1 2 3 4 ... 10 >"), (35, "< 1 ... 5 6 7 ... 10 >"), (69, "< 1 ... 7 8 9 10 >") }) {
				// Classes 0, 35 and 69 lie on pages 1, 6 and 10; clearing first lets Show pick the
				// page anew from the selection.
				Traverse.Create(station).Field("m_selectedClass").SetValue(selected);
				station.ClearTypeDisplay();
				Host.Show(station, 0);
				Assert.Equal(slots, Slots());
				// The previous arrow is dimmed on the first page and the next on the last.
				var arrows = Host.Footer(station).GetComponentsInChildren<FVRPointableButton>(false);
				Assert.Equal((selected == 0, selected == 69), (arrows[0].Image.color.a < 1, arrows.Last().Image.color.a < 1));
			}
		}

		[Fact]
		public void PageFollowsTheSelectionOnlyWhenShownAfresh() {
			Host.Show(station, 0);
			Host.ClickPage(station, 2);
			Host.ClickRow(station, 3);
			Host.ClickPage(station, 3);
			Assert.Equal("Class 14", Row(0));
			station.ClearTypeDisplay();
			Host.Show(station, 0);
			// The fresh Show returns to page 2, which holds the selected class 10.
			Assert.Equal("[Buy (2)] Class 7", Row(0));
		}

		[Fact]
		public void RowAtTheRowCountIsSkipped() {
			Host.Show(station, 0);
			// Row 7 is past the 7 rows a page uses; called directly, it is ignored, though class 7
			// would otherwise start a purchase costing 2.
			station.Button_ClassIndex(7);
			Assert.Equal(-1, Field("m_confirmingClass"));
		}
	}
}

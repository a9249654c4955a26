using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Telbenia.Tests
{
    /// <summary>
    /// Runs the web parts through the SharePoint stand-in, which stubs/SharePoint/start must have
    /// started; the tests of one class run one at a time, so removing a template touches no other.
    /// </summary>
    public class WebPartTests
    {
        /// <summary>
        /// Markup holds &lt;, &gt;, &amp; and double quotes, so matching Encoded proves every one
        /// of them is HTML-escaped.
        /// </summary>
        const string Markup = "a <b>bold</b> & \"quoted\" text";
        const string Encoded = "a &lt;b&gt;bold&lt;/b&gt; &amp; &quot;quoted&quot; text";
        /// <summary>
        /// This is the expected Label1 text on a request that does not click Button1.
        /// </summary>
        const string Preset = "Control Property: Initially set from Web Part class";

        static string Url(string app) { return "http://127.0.0.1:8080/" + app + "/Default.aspx"; }

        static string Get(string app) { return new WebClient().DownloadString(Url(app)); }

        /// <summary>Gets the page once it shows the error, or no longer does: Mono may notice a moved file late.</summary>
        static string GetWhenError(string app, bool shown)
        {
            string page = Get(app);
            // Polls at most 40 times at 250 ms, about ten seconds, then returns the last page even
            // if the state never changed, leaving the assertions to fail.
            for (int i = 0; i < 40 && page.Contains("Message: ") != shown; i++)
            {
                Thread.Sleep(250);
                page = Get(app);
            }
            return page;
        }

        /// <summary>
        /// An unmatched pattern yields an empty group value instead of throwing, so a missing
        /// element shows up as a failed comparison.
        /// </summary>
        static string Find(string page, string pattern) { return Regex.Match(page, pattern).Groups[1].Value; }

        /// <summary>
        /// \w+ spans the inner container name, so for id="Part1_ctl00_Label2"&gt;x&lt; the captured
        /// text is x, up to the next tag.
        /// </summary>
        static string Label(string page, string label) { return Find(page, "id=\"Part1_\\w+_" + label + "\">([^<]*)<"); }

        /// <summary>Posts the page back with the tool pane's text and the button whose name ends so.</summary>
        static string Post(string app, string button, string text)
        {
            string page = Get(app);
            NameValueCollection form = new NameValueCollection();
            // ASP.NET needs both hidden fields echoed back to restore view state and accept the
            // postback as valid.
            form.Add("__VIEWSTATE", Find(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\""));
            form.Add("__EVENTVALIDATION", Find(page, "id=\"__EVENTVALIDATION\" value=\"([^\"]*)\""));
            form.Add("PartPropertyText", text);
            // The button's field name carries its naming-container prefix, so it is found by its
            // ending; posting that name marks the button as the one clicked.
            form.Add(Find(page, "name=\"([^\"]*" + Regex.Escape(button) + ")\""), button);
            // UploadValues sends a form-encoded POST and returns the response bytes, which are
            // decoded as UTF-8.
            return Encoding.UTF8.GetString(new WebClient().UploadValues(Url(app), form));
        }

        static void AssertNow(string text)
        {
            // Accepts a parsed local time from the last five minutes, allowing for slow requests,
            // while a page time later than now fails.
            Assert.InRange(DateTime.Parse(text), DateTime.Now.AddMinutes(-5), DateTime.Now);
        }

        [Fact]
        public void TelteRioShowsThePresetTextAndThePartPropertyEncoded()
        {
            string page = Post("TelteRio", "Apply", Markup);
            Assert.Equal(Preset, Label(page, "Label1"));
            Assert.Equal(Encoded, Label(page, "Label2"));
        }

        [Fact]
        public void TelteRioClickShowsTheTimeForThatRequestOnly()
        {
            // Button1 puts the time into Label1, yet the next Apply postback shows the preset
            // again.
            AssertNow(Label(Post("TelteRio", "Button1", Markup), "Label1"));
            Assert.Equal(Preset, Label(Post("TelteRio", "Apply", Markup), "Label1"));
        }

        [Fact]
        public void TelteRioTracesCreateChildControls()
        {
            string page = Get("TelteRio");
            // Expects trace table rows for the start and end of CreateChildControls, with spaces
            // rendered as &nbsp;.
            Assert.Contains("<td>VisualPart</td><td>Begin&nbsp;CreateChildControls", page);
            Assert.Contains("<td>VisualPart</td><td>End&nbsp;CreateChildControls", page);
        }

        [Fact]
        public void PublicShowsItsPanelAndThePartPropertyEncoded()
        {
            string page = Post("Public", "Apply", Markup);
            Assert.Contains("Full Trust Web Part", page);
            Assert.Equal(Encoded, Label(page, "Label2"));
        }

        [Fact]
        public void PublicClickShowsTheTime()
        {
            AssertNow(Label(Post("Public", "Button1", Markup), "Label1"));
        }

        [Fact]
        public void AMissingTemplateShowsTheErrorInstead()
        {
            // Climbs four levels from the test output directory to the folder holding
            // stubs/SharePoint/site.
            string site = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/SharePoint/site/");
            foreach (string app in new[] { "TelteRio", "Public" })
                File.Move(site + app + "/_controltemplates/Custom/VisualPartControl.ascx", site + app + ".ascx");
            try
            {
                string missing = "Message: The file '/{0}/_controltemplates/Custom/VisualPartControl.ascx' does not exist.";
                string page = GetWhenError("TelteRio", true);
                // The message, source, empty inner exception and stack trace must appear in this
                // order and markup.
                Assert.Contains(string.Format(missing, "TelteRio") + "<p>Source: System.Web<p>InnerException: <p>StackTrace: ", page);
                Assert.Contains("<p>TargetSite: ", page);
                Assert.Contains("CreateChildControls&nbsp;Error:&nbsp;The&nbsp;file", page);
                page = GetWhenError("Public", true);
                Assert.Contains(string.Format(missing, "Public"), page);
                // The panel text is gone, so the error replaces the part's content rather than
                // adding to it.
                Assert.DoesNotContain("Full Trust Web Part", page);
            }
            finally
            {
                foreach (string app in new[] { "TelteRio", "Public" })
                {
                    // Restoring inside finally keeps later tests working even after a failed
                    // assertion, and waiting for the error to clear stops the next test from
                    // seeing a stale page.
                    File.Move(site + app + ".ascx", site + app + "/_controltemplates/Custom/VisualPartControl.ascx");
                    GetWhenError(app, false);
                }
            }
        }
    }
}

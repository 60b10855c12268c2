/*
 * Checks the client library against fixed answers rather than a live server. A custom
 * HttpClientHandler answers the login that creating a client performs. For the calls made after
 * login, an HttpListener on the same local host and port plays the server. Each server-backed test
 * starts the listener and runs a serving task that answers a fixed number of requests, then awaits
 * that task so a failure inside it fails the test. Date labels use a clock pinned to one instant,
 * and permissions are checked against a plain bool array.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NodaTime;
using QuickMar.Security;
using TeltaLor.Clock;
using TeltaLor.Client;
using TeltaLor.Client.Enumerations;
using TeltaLor.Client.Models;
using TeltaLor.Client.Models.Pagination;
using Xunit;

namespace CSCompanion.Tests
{
    /// <summary>
    /// Rules of the client library that every job rests on: which server a client talks to,
    /// permissions, paging, and the date labels.
    /// </summary>
    [Collection("loopback")]
    public class ClientRulesTests
    {
        /// <summary>
        /// Answers every request with the same successful login body and an auth cookie, and
        /// records each request URI so a test can check which server and path the client called.
        /// </summary>
        class LoginHandler : HttpClientHandler
        {
            public List<string> Requests = new List<string>();

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Requests.Add(request.RequestUri.ToString());
                // The facility Guid in this body is the value the login test expects back from
                // client.FacilityId, so the two must change together.
                var body = "{\"ResultType\":\"SuccessfullLoginResult\",\"UserInfo\":{\"CurrentFacility\":{\"Guid\":\"6f1c0c4e-1b7a-4e0e-9f51-2f4f0e8f7a10\",\"OrganizationClassType\":\"Facility\"}}}";
                var response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
                // The client is expected to take its auth token from this cookie's value, which
                // the first test checks as abc123.
                response.Headers.Add("Set-Cookie", ".ASPXAUTH=abc123; path=/; HttpOnly");
                return Task.FromResult(response);
            }
        }

        /// <summary>
        /// Every test builds its client here, so every client targets the LocalCore environment;
        /// the handler has already seen the login request by the time the returned task completes.
        /// </summary>
        static Task<TeltaLorWebApiClient> CreateClient(LoginHandler handler)
        {
            var options = new TeltaLorWebApiClientOptions("CSCompanion", "1.0.0.0", TeltaLorApiServerEnvironment.LocalCore)
            {
                ComputerId = "test-device",
                AuthorizationOptions = new TeltaLorWebApiClientAuthorizationOptions("nurse", "secret")
            };
            return TeltaLorWebApiClient.Create(options, handler);
        }

        [Fact]
        public async Task AClientOfASupportedVersionLogsInOnTheLocalServerOverHttp()
        {
            var handler = new LoginHandler();
            var client = await CreateClient(handler);

            // Exactly one request means creating the client sends only the login; the URI shows
            // LocalCore resolves to plain http on localhost port 5080, the prefix the listener
            // tests bind to.
            Assert.Equal(new[] { "http://localhost:5080/api/login" }, handler.Requests);
            Assert.Equal("abc123", client.Authentication.AuthToken);
            Assert.Equal("6f1c0c4e-1b7a-4e0e-9f51-2f4f0e8f7a10", client.FacilityId.ToString());
        }

        /// <summary>
        /// Returns the same instant on every call, so GetLocalDate and the labels below do not
        /// depend on when the test runs.
        /// </summary>
        class PinnedClock : IClock
        {
            public Instant GetCurrentInstant() => Instant.FromUtc(2026, 12, 14, 8, 9);
        }

        [Fact]
        public void DatesAreLabelledByCalendarDay()
        {
            var clock = new UserClockService(null, new PinnedClock());
            var today = clock.GetLocalDate();

            // Labels go by calendar day, not by hours elapsed: a late hour of the day before reads
            // Yesterday, an early hour of the next day reads Tomorrow, and two days back gets its
            // weekday name, each followed by a space.
            Assert.StartsWith(ClockContants.YesterdayConstant + " ", clock.SmartDateTime(today.PlusDays(-1).At(new LocalTime(21, 40))));
            Assert.StartsWith(ClockContants.TomorrowConstant + " ", clock.SmartDateTime(today.PlusDays(1).At(new LocalTime(7, 0))));
            Assert.StartsWith("Saturday ", clock.SmartDateTime(today.PlusDays(-2).At(new LocalTime(14, 8))));
        }

        [Fact]
        public void APermissionIsHeldOnlyWhereTheArrayGrantsIt()
        {
            // Rights index the array by their enum value, so only the slot for Incidents is set
            // here.
            var permissions = new bool[13];
            permissions[(int)SecurityRight.Incidents] = true;

            Assert.True(SecurityHelper.HasPermission(permissions, SecurityRight.Incidents));
            Assert.False(SecurityHelper.HasPermission(permissions, SecurityRight.Contacts));
            // A three-element array and a null array must both give false rather than throw.
            Assert.False(SecurityHelper.HasPermission(new bool[3], SecurityRight.Incidents));
            Assert.False(SecurityHelper.HasPermission(null, SecurityRight.Incidents));
        }

        [Fact]
        public async Task APagedListReadsItsHeadersAndFollowsTheNextLink()
        {
            var client = await CreateClient(new LoginHandler());
            // The group and name registered here are the keys the Get, Next and Page calls below
            // use to find this path.
            client.AddEndpoint("Test", "List", "/api/core/messages/Unread");

            var requested = new List<string>();
            // The listener binds the same host and port as the LocalCore client, so it receives
            // the calls the client makes after login.
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://localhost:5080/");
                listener.Start();
                var serving = Task.Run(async () =>
                {
                    // Serves exactly two requests; a third request would get no answer, so the
                    // Page call below must return without reaching the server.
                    for (var i = 0; i < 2; i++)
                    {
                        var context = await listener.GetContextAsync();
                        requested.Add(context.Request.Url.PathAndQuery);
                        // The first request carries no page parameter, so it is answered as page
                        // 1.
                        var page = context.Request.QueryString["page"] ?? "1";
                        context.Response.Headers.Add("X-Page", page);
                        context.Response.Headers.Add("X-Page-Size", "2");
                        context.Response.Headers.Add("X-Total-Count", "5");
                        // The links point to another host with absolute URLs; the last link, page
                        // 3, matches five items at two per page (5 / 2 rounded up).
                        context.Response.Headers.Add("Link", "<http://127.0.0.1/api/core/messages/Unread?page=1&page_size=2>; page=1; rel=\"first\","
                            + "<http://127.0.0.1/api/core/messages/Unread?page=2&page_size=2>; page=2; rel=\"next\","
                            + "<http://127.0.0.1/api/core/messages/Unread?page=3&page_size=2>; page=3; rel=\"last\"");
                        var body = Encoding.UTF8.GetBytes("[{\"Id\":1},{\"Id\":2}]");
                        await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                        context.Response.Close();
                    }
                });

                var first = await client.Get<PageModel, List<object>>("Test", "List");
                Assert.Equal(1, first.CurrentPageNumber);
                Assert.Equal(2, first.PageSize);
                Assert.Equal(5, first.TotalMessages);
                Assert.Equal(2, first.CurrentPage.Count());
                // The expected next link is a bare path with page_size before page, unlike the
                // header's absolute URL, so the client is expected to form it itself rather than
                // copy the header text.
                Assert.Equal("/api/core/messages/Unread?page_size=2&page=2", first.NextPage);

                await client.Next<PageModel, List<object>>(first);
                // Page 4 lies past the last of the three pages, so null is expected and no request
                // is sent, which the final check on requested confirms.
                Assert.Null(await client.Page<PageModel, List<object>>(first, 4));
                // Awaiting the serving task raises any exception thrown while answering.
                await serving;
            }

            Assert.Equal(new[] { "/api/core/messages/Unread", "/api/core/messages/Unread?page_size=2&page=2" }, requested);
        }

        [Fact]
        public async Task AnErrorAnswerRaisesItsStatusWhateverItsBody()
        {
            var client = await CreateClient(new LoginHandler());
            client.AddEndpoint("Test", "Save", "/api/core/save");
            client.AddEndpoint("Test", "List", "/api/core/list");

            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://localhost:5080/");
                listener.Start();
                var serving = Task.Run(async () =>
                {
                    // Answers come in arrival order, so the Post below receives the 400 and the
                    // Get receives the 404.
                    foreach (var status in new[] { 400, 404 })
                    {
                        var context = await listener.GetContextAsync();
                        context.Response.StatusCode = status;
                        // Both answers carry the same HTML body and content type, so only the
                        // status can decide which exception is raised.
                        context.Response.ContentType = "text/html";
                        var body = Encoding.UTF8.GetBytes("<html><body>Refused</body></html>");
                        await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                        context.Response.Close();
                    }
                });

                var refused = await Assert.ThrowsAsync<TeltaLor.Client.Exceptions.ModelStateException>(() => client.Post("Test", "Save", new TeltaLorWebApiClientHttpParms { Payload = "{}" }));
                // The 400 is expected as a ModelStateException carrying the reason phrase, while
                // the 404 surfaces as an HttpRequestException whose message holds the code.
                Assert.Equal("Bad Request", refused.Message);
                var missing = await Assert.ThrowsAsync<HttpRequestException>(() => client.Get<PageModel, List<object>>("Test", "List"));
                Assert.Contains("404", missing.Message);
                await serving;
            }
        }
    }
}

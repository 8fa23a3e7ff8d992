/*
 * Runs a meeting server process and drives users' chat APs against it. Each user must boot and log
 * in before the next step. Every expectation is polled through User.WaitFor on the chat texts,
 * login and logout notices and statuses that each User records. The first test covers broadcast,
 * one-to-one, empty and catch-up chat, then leaving and closing the meeting. The second shows that
 * a user missing from the first user's list is still reported as coming and going.
 */
using System;
using System.Linq;
using CALTETIX.Rtc.RtcApSdk;
using Xunit;

namespace Meeting.Tests
{
    public class ChatMeetingTests
    {
        [Fact]
        public void TwoUsersChatThroughTheMeeting()
        {
            // The configuration text is passed to the server process as it stands, and the using
            // block disposes the server object even when an assertion fails.
            using (MeetingServerProcess server = new MeetingServerProcess("00000:1,1001:2:ServerAp.exe"))
            {
                User first = new User(server, "1001");
                Assert.True(first.Booted.WaitOne(20000), "the first user's chat AP did not boot");
                User.WaitFor(() => first.Statuses.Contains((ulong)LauncherEvents.RtcLoginOK), "first logged in");
                User.WaitFor(() => first.UserListCount > 0, "first user list");

                User second = new User(server, "1002");
                Assert.True(second.Booted.WaitOne(20000), "the second user's chat AP did not boot");
                User.WaitFor(() => second.Statuses.Contains((ulong)LauncherEvents.RtcLoginOK), "second logged in");
                // Waiting here keeps the broadcast below from racing the second user's arrival.
                User.WaitFor(() => first.LoginOut.Contains("1002 in"), "the first user sees the second come");

                // To everyone, through the chat server, the sender included
                Assert.True(first.Chat.SendChat(null, null, "hello all"));
                // Both users must see the broadcast, so the sender gets its own text back.
                User.WaitFor(() => first.ChatTexts().Contains("1001: hello all") && second.ChatTexts().Contains("1001: hello all"), "broadcast chat");

                // To the second user only
                Assert.True(first.Chat.SendChat(new string[] { "1002" }, null, "just you"));
                User.WaitFor(() => second.ChatTexts().Contains("1001: just you"), "chat to one");

                // No text: nothing is sent
                Assert.False(second.Chat.SendChat(null, null, null));

                // Catch-up brings the history of the broadcast chat only
                second.Chat.ChatCatchUp();
                // Catch-up texts carry a "catchup " prefix, which keeps them apart from the live
                // copy of the same message.
                User.WaitFor(() => second.ChatTexts().Contains("catchup 1001: hello all"), "catch-up");
                // The sender of a one-to-one chat gets no copy of it.
                Assert.DoesNotContain("1001: just you", first.ChatTexts());
                Assert.DoesNotContain("catchup 1001: just you", second.ChatTexts());
                // The second user's catch-up adds no second copy of the broadcast to the first
                // user's texts.
                Assert.Equal(1, first.ChatTexts().Count(t => t == "1001: hello all"));

                // The second user leaves; the first sees it
                second.Container.ExitMeeting();
                User.WaitFor(() => second.Statuses.Contains((ulong)LauncherEvents.RtcLogout), "second logged out");
                // Only the first user is still present to see the logout notice.
                User.WaitFor(() => first.LoginOut.Contains("1002 out"), "the first user sees the second leave");

                // Closing the meeting ends it for everyone and the server APs terminate
                server.Close(first.Container);
                server.Process.WaitForExit();
                // Printed searches the server's output for the line that reports the chat server
                // AP's termination.
                Assert.True(server.Printed("GM: 1010 from server AP 1001"), "the chat server AP did not terminate");
            }
        }

        [Fact]
        public void AUserMissingFromTheUserListComesAndGoes()
        {
            using (MeetingServerProcess server = new MeetingServerProcess("00000:1,1001:2:ServerAp.exe"))
            {
                User first = new User(server, "1001");
                Assert.True(first.Booted.WaitOne(20000), "the first user's chat AP did not boot");
                User.WaitFor(() => first.UserListCount > 0, "first user list");

                // 1009 is not a member of the meeting, so no row of the first user's list holds it
                User guest = new User(server, "1009");
                Assert.True(guest.Booted.WaitOne(20000), "the guest's chat AP did not boot");
                // Only the first user's notice is awaited here; the guest's own login status is
                // not checked.
                User.WaitFor(() => first.LoginOut.Contains("1009 in"), "the first user sees the guest come");

                guest.Container.ExitMeeting();
                User.WaitFor(() => guest.Statuses.Contains((ulong)LauncherEvents.RtcLogout), "the guest logged out");
                // The logout notice reaches the first user even though the guest never had a row
                // in its list.
                User.WaitFor(() => first.LoginOut.Contains("1009 out"), "the first user sees the guest leave");
                server.Close(first.Container);
            }
        }
    }
}

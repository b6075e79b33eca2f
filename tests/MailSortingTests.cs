/*
 * Plays the mail-sorting minigame with scripted drags. Each of five mails gets a postage stamp and
 * the rubber stamp and is sent on by the lever. The sorting spot is then dragged onto the
 * mailboxes in turn, and the mails in each mailbox's target are compared with that box's type.
 * Mailboxes reads the box array from the scene's MailSortingManager, so a test can change box
 * types before any mail arrives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Elnetec.Tests
{
    public class MailSortingTests : GameTest
    {
        // Per mail: a postage stamp and the rubber stamp onto the mail, then the lever pulled down.
        static readonly string[] Stamping = new[] { "wait 2.5" }.Concat(Enumerable.Repeat(new[] {
            "drag StampRed(Clone) 562,394", "wait 0.5", "drag RubberStamp 562,394", "wait 0.5", "drag Lever 942,134", "wait 2" }, 5)
            .SelectMany(c => c)).Concat(new[] { "wait 2.5" }).ToArray();

        /// <summary>
        /// Repeats the box list rounds times, then turns each box into a drag of the sorting spot
        /// onto it plus a one-second wait, and ends with a two-second wait. For example, Sort(5,
        /// "A", "B") gives ten drags in the order A, B, A, B and so on.
        /// </summary>
        static string[] Sort(int rounds, params string[] boxes)
        {
            return Enumerable.Repeat(boxes, rounds).SelectMany(b => b).SelectMany(b => new[] { "drag SortingSpot " + b, "wait 1" })
                .Concat(new[] { "wait 2" }).ToArray();
        }

        static MailSortingMailbox[] Mailboxes()
        {
            return Object.FindObjectOfType<MailSortingManager>().Mailboxes;
        }

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            // Each mail is tried on the boxes in turn; on a wrong box it goes back.
            Play("mailsorting", Stamping);
            Type(Sort(5, "LetterBox", "PostcardBox", "EnvelopeBox", "ParcelBox"));
            Assert.Equal(5, Count("sound: mailsorting_lever"));
            Assert.Equal(5, Count("sound: mailsorting_rubberstamp_placed"));
            Assert.Equal(5, Count("sound: mailsorting_mail_placed"));
            Assert.True(Count("sound: mailsorting_mail_back") > 0);
            // For each mailbox, one bool per mail in its target telling whether that mail's type
            // matches the box. Five entries that are all true mean every mail ended up in exactly
            // one box, and in the right one.
            var sorted = Mailboxes().SelectMany(b => b.Target.GetComponentsInChildren<MailSortingMail>().Select(m => m.Type == b.Type)).ToArray();
            Assert.Equal(5, sorted.Count(s => s));
            Assert.Equal(5, sorted.Length);
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void MailOfNoMailboxTypeGoesToTheFirstMailbox()
        {
            Play("mailsorting");
            foreach (var mailbox in Mailboxes())
            {
                // With every box set to 9, no mail matches any box, so every drop is on a wrong
                // box.
                mailbox.Type = 9;
            }
            Type(Stamping);
            Type(Sort(5, "PostcardBox", "LetterBox"));
            // Five back sounds for the five mails, and all five end in the first mailbox's target.
            Assert.Equal(5, Count("sound: mailsorting_mail_back"));
            Assert.Equal(5, Mailboxes()[0].Target.GetComponentsInChildren<MailSortingMail>().Length);
            AssertFinishedWithSuccess();
        }
    }
}

/*
 * Builds the mail sorting minigame under a MailSortingManager and fills its fields: the ambience,
 * four mail prefabs, four mailboxes, and the office with its stamps, rubber stamp and lever. It
 * then adds the mail bag, the scroll targets, the particles and the sound names. Types links the
 * parts by index: mail prefab i and mailbox i both carry type i, so sorting comes down to matching
 * those numbers. A scroll moves office, outside and bag together, each toward its own target
 * position. Add, Mail and Particles are small builders that Build calls for repeated pieces.
 */
using UnityEditor.Events;
using UnityEngine;

namespace Elnetec.Example
{
    /// <summary>
    /// The mail sorting minigame: the post office counter with postage stamps, a rubber stamp and
    /// the lever, the mail bag, and below (the scene scrolls) four mailboxes, one per mail type.
    /// </summary>
    public static class MailSortingScene
    {
        /// <summary>
        /// The position of each name is the type number given to its mail prefab and its mailbox.
        /// </summary>
        static readonly string[] Types = { "Letter", "Postcard", "Envelope", "Parcel" };

        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<MailSortingManager>("MailSorting");
            manager.AmbienceSoundManager = Add<AmbienceSoundManager>("Ambience", manager);
            manager.OutsideAmbienceSoundConfig = Add<AmbienceSoundConfig>("OutsideAmbience", manager.AmbienceSoundManager);
            manager.OutsideAmbienceSoundConfig.Loop = "mailsorting_outside_ambience";
            manager.NumberOfMail = 5;
            // 3 is the index of Parcel in Types.
            manager.TypeOfPackage = 3;
            manager.MailPrefabs = new GameObject[Types.Length];
            for (var i = 0; i < Types.Length; i++)
            {
                manager.MailPrefabs[i] = Mail(Types[i], i);
            }

            // The outside with the mailboxes comes up from below when the office scrolls away.
            var outside = SceneKit.Ui("Outside", manager, 0, -SceneKit.Height, SceneKit.Width, SceneKit.Height, false);
            // The mailboxes share one container 130 above the centre of the outside, which starts
            // a full screen height below the office.
            var mailboxes = SceneKit.Ui("Mailboxes", outside, 0, 130, 10, 10, false);
            manager.MailboxContainer = mailboxes.gameObject;
            manager.Mailboxes = new MailSortingMailbox[Types.Length];
            for (var i = 0; i < Types.Length; i++)
            {
                // Boxes sit 280 apart at x -420, -140, 140 and 420, in Types order.
                var mailbox = SceneKit.Ui<MailSortingMailbox>(Types[i] + "Box", mailboxes, -420 + 280 * i, 0, 160, 200);
                mailbox.Type = i;
                // The slot is the drop point, 40 above the box's centre.
                mailbox.Target = SceneKit.Ui("Slot", mailbox, 0, 40, 100, 30, false);
                manager.Mailboxes[i] = mailbox;
            }
            // The whole row starts inactive while the office is in view.
            mailboxes.gameObject.SetActive(false);

            var office = SceneKit.Ui("Office", manager, 0, 0, SceneKit.Width, SceneKit.Height, false);
            var stamps = SceneKit.Ui("PostageStamps", office, -380, 60, 10, 10, false);
            manager.PostageStampParent = stamps.gameObject;
            // The two postage stamps lie 70 above and 70 below their parent's spot.
            SceneKit.Ui("StampRed", stamps, 0, 70, 60, 70);
            SceneKit.Ui("StampBlue", stamps, 0, -70, 60, 70);
            // Each placed stamp is turned by a random angle between -15 and 15 degrees.
            manager.StampRotation = new RandomFloat(-15, 15);
            manager.StampRotationCurveAndDuration = SceneKit.Curve(0.2f);

            var rubberStamps = SceneKit.Ui("RubberStamps", office, 380, 60, 10, 10, false);
            manager.RubberStampParent = rubberStamps.gameObject;
            var rubberStamp = Add<MailSortingRubberStamp>("RubberStamp", rubberStamps);
            rubberStamp.Idle = SceneKit.Ui("Idle", rubberStamp, 0, 0, 80, 100).gameObject;
            rubberStamp.Drag = SceneKit.Ui("Drag", rubberStamp, 0, 0, 80, 100).gameObject;
            // Only the Idle picture shows at the start, and Drag is the other picture of the same
            // rubber stamp.
            rubberStamp.Drag.SetActive(false);
            var print = new GameObject("Print", typeof(RectTransform));
            ((RectTransform)print.transform).sizeDelta = new Vector2(50, 50);
            print.AddComponent<UnityEngine.UI.Image>().sprite = SceneKit.Blank(50, 50);
            // The print prefab is a 50 by 50 Image with a blank sprite.
            rubberStamp.PrintPrefab = SceneKit.Prefab(print);
            // Rubber-stamp prints get a random rotation between -20 and 20 degrees, wider than the
            // postage stamps' range.
            manager.RubberStampRotation = new RandomFloat(-20, 20);

            manager.MailContainer = SceneKit.Ui("MailSpot", office, 0, 60, 10, 10, false).gameObject;
            // Mail starts 900 to the left of the mail spot.
            manager.MailStartPosition = new Vector2(-900, 0);
            manager.MailInCurveAndDuration = SceneKit.Curve(0.6f);
            manager.InitialDelay = 0.5f;
            manager.MaxNumberOfStamps = 5;

            // The lever slides in with the first stamp; pulling it down sends the mail to the bag.
            manager.Lever = SceneKit.Ui("Lever", office, 430, -150, 80, 60);
            manager.LeverImage = SceneKit.Ui("LeverHandle", manager.Lever, 0, 60, 30, 120);
            UnityEventTools.AddVoidPersistentListener(manager.Lever.gameObject.AddComponent<DragTrigger>().onBeginDrag, manager.LeverPulled);
            // The off-screen place is 250 right of the lever's built x of 430, at 680.
            manager.LeverOffscreenOffset = new Vector2(250, 0);
            manager.LeverMoveInCurveAndDuration = SceneKit.Curve(0.4f);
            manager.LeverMoveOutCurveAndDuration = SceneKit.Curve(0.4f);
            manager.LeverImageRotation = -45;
            // The curve rises to 1 at half time and falls back to 0, so the handle turns to -45
            // degrees and returns within 0.6 seconds.
            manager.LeverImageRotationCurveAndDuration = new CurveAndDuration
            {
                Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)),
                Duration = 0.6f,
            };

            var bag = SceneKit.Ui("Bag", manager, -250, -270, 240, 180);
            var bagMail = SceneKit.Ui("BagMail", bag, 0, 0, 10, 10, false);
            manager.BagMailContainer = bagMail;
            // MailTarget sits at the bag's centre, and the sorting spot 230 above it.
            manager.MailTarget = SceneKit.Ui("MailTarget", bagMail, 0, 0, 10, 10, false);
            manager.MailSortingTarget = SceneKit.Ui("SortingSpot", bagMail, 0, 230, 10, 10, false);
            manager.MailOutDuration = 0.8f;
            manager.MailOutXCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // The y curve dips to -0.5 at time 0.4 before it reaches 1, so the mail first sinks
            // below its starting height; meanwhile the scale runs linearly toward 0.4.
            manager.MailOutYCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.4f, -0.5f), new Keyframe(1, 1));
            manager.MailOutScale = 0.4f;
            manager.MailOutScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);

            // Entries pair by index with TargetAnchoredPositions: the office rises one screen
            // height, the outside comes from -Height to 0, and the bag moves from y -270 to -260.
            manager.Scrollables = new[] { office, outside, bag };
            manager.TargetAnchoredPositions = new[] { new Vector2(0, SceneKit.Height), Vector2.zero, new Vector2(0, -260) };
            manager.ScrollCurveAndDuration = SceneKit.Curve(1.5f);
            manager.MailUpCurveAndDuration = SceneKit.Curve(0.5f);
            manager.MailScaleDownCurveAndDuration = SceneKit.Curve(0.4f);
            manager.WaitBeforeFinish = 2;

            manager.PopinCharacter = SceneKit.PopinCharacter(manager, -430, -240);
            manager.StampParticles = Particles("StampParticles", manager);
            manager.RubberStampParticles = Particles("RubberStampParticles", manager);
            manager.SortedParticles = Particles("SortedParticles", manager);
            manager.FinishedParticles = Particles("FinishedParticles", manager);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            manager.MailInSound = "mailsorting_mail_in";
            manager.MailOutSound = "mailsorting_mail_out";
            manager.MailUpSound = "mailsorting_mail_up";
            manager.PackageInSound = "mailsorting_package_in";
            manager.PackageOutSound = "mailsorting_package_out";
            manager.PackageUpSound = "mailsorting_package_up";
            manager.StampPickupSound = "mailsorting_stamp_pickup";
            manager.StampPlacedSound = "mailsorting_stamp_placed";
            manager.StampBackSound = "mailsorting_stamp_back";
            manager.StampParticleSound = "mailsorting_stamp_particles";
            manager.RubberStampPickupSound = "mailsorting_rubberstamp_pickup";
            manager.RubberStampPlacedSound = "mailsorting_rubberstamp_placed";
            manager.RubberStampBackSound = "mailsorting_rubberstamp_back";
            manager.RubberStampParticleSound = "mailsorting_rubberstamp_particles";
            manager.LeverPullSound = "mailsorting_lever";
            manager.MailPickupSound = "mailsorting_mail_pickup";
            manager.MailPlacedSound = "mailsorting_mail_placed";
            manager.MailBackSound = "mailsorting_mail_back";
            manager.SortedParticleSound = "mailsorting_sorted_particles";
            manager.FinishedParticleSound = "mailsorting_finished_particles";
        }

        /// <summary>An object without a picture holding the component.</summary>
        static T Add<T>(string name, Component parent) where T : Component
        {
            // The trailing false gives a 10 by 10 object without a picture, and the component goes
            // onto it.
            return SceneKit.Ui(name, parent, 0, 0, 10, 10, false).gameObject.AddComponent<T>();
        }

        /// <summary>A mail prefab: its picture and the area where stamps go.</summary>
        static GameObject Mail(string name, int type)
        {
            var mail = new GameObject(name, typeof(RectTransform));
            ((RectTransform)mail.transform).sizeDelta = new Vector2(320, 200);
            var sortingMail = mail.AddComponent<MailSortingMail>();
            // This type must equal the index of the mailbox it belongs in.
            sortingMail.Type = type;
            sortingMail.ImageRectTransform = SceneKit.Ui("Picture", sortingMail, 0, 0, 320, 200);
            // The stamp area is 200 by 160, offset 50 right of centre inside the 320 by 200 mail.
            sortingMail.StampContainer = SceneKit.Ui("StampContainer", sortingMail, 50, 0, 200, 160, false);
            return SceneKit.Prefab(mail);
        }

        /// <summary>Particles over everything, emitted at an origin the game moves onto what it marks.</summary>
        static RectTransformParticles Particles(string name, Component parent)
        {
            var particles = SceneKit.Particles(name, parent);
            // Each particle set gets its own 10 by 10 origin child without a picture.
            particles.ParticleOrigin = SceneKit.Ui("Origin", particles, 0, 0, 10, 10, false);
            return particles;
        }
    }
}

/*
 * Runs a planting minigame in five stages (digging, planting, covering, raining, sunning), each
 * driven by taps on one prop: the shovel, seed bag, cloud or sun. Every stage but sunning walks
 * currentSpotIndex from 0 through Spots, moving its prop over the current spot and taking one tap
 * there. When that spot's animation ends (or, for rain, after a fixed delay), the index advances,
 * or the next stage starts while the prop flies offscreen. Sunning takes two taps that grow every
 * spot at once, then sets success and calls Finish after two delays.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
	public class PlantingManager : Minigame
	{
	    public PopinCharacter PopinCharacter;
		public PlantingSpot[] Spots;
		public PlantingShovel Shovel;
		/// <summary>
		/// Added to the spot's own y, while the cloud and sun use the absolute CloudOnscreenY and
		/// SunOnscreenY instead.
		/// </summary>
		public float ShovelOnscreenYOffset;
		public float ShovelOffscreenY = 500;
		public PlantingSeedBag SeedBag;
		public float SeedbagOffscreenY = 500;
		public float SeedbagOnscreenYOffset = 400;
		public PlantingCloud Cloud;
		public float CloudOffscreenY = 500;
		public float CloudOnscreenY = 200;
        public float RainingDuration = 2;
        public PlantingSun Sun;
        public float SunOffscreenY = 500;
        public float SunOnscreenY = 200;
        public float SunTapGrowDelay = 0.4f;
        public float WaitAfterSunning = 2;
        public float WaitBeforeFinishing = 3;
		public CurveAndDuration MoveOnscreenCurveAndDuration;
		public CurveAndDuration MoveOffscreenCurveAndDuration;
		public CurveAndDuration MoveToSpotCurveAndDuration;
		[Header("Sounds")]
		public string ShovelDigSound;
		public string ShovelMoveToNextPositionSound;
		public string ShovelFillSound;
		public string SeedBagFlyingSound;
		public string PlantSeedSound;
		public string CloudMovingSound;
		public string CloudWateringSound;
		public string SunMovingSound;
		public string SunShiningSound;
        public string PlantsGrowingSound;

        /// <summary>
        /// Shared by all per-spot stages and reset to 0 at each stage start; it is read by the tap
        /// handlers and the completion callbacks.
        /// </summary>
        private int currentSpotIndex;
		/// <summary>
		/// Taps still owed at the current spot; each spot sets it to 1, and 0 makes further taps
		/// return early until the callback moves on.
		/// </summary>
		private int diggingCount;
		private int seedbagCount;
		private int coveringCount;
		private int rainingCount;
        private int sunningCount;
		
		enum State
		{
			Digging,
			Planting,
			Covering,
			Raining,
            Sunning,
		}
		/// <summary>
		/// Null until StartMinigame, so before then every tap handler ignores input: the == checks
		/// are false and the != checks return.
		/// </summary>
		State? currentState;
		
		/// <summary>
		/// Keeps each prop's x and parks it at its offscreen y, so the first onscreen animation
		/// slides it in.
		/// </summary>
		protected override void PrepareMinigame()
		{
			Shovel.anchoredPosition = new Vector2(Shovel.anchoredPosition.x, ShovelOffscreenY);
			SeedBag.anchoredPosition = new Vector2(SeedBag.anchoredPosition.x, SeedbagOffscreenY);
			Cloud.anchoredPosition = new Vector2(Cloud.anchoredPosition.x, CloudOffscreenY);
            Sun.anchoredPosition = new Vector2(Sun.anchoredPosition.x, SunOffscreenY);
		}

		public override void StartMinigame()
		{
            StartDigging();

		    PopinCharacter.DoHello();
		}

		public void ShovelTapped()
		{
			// Ignores taps while the dig or cover clip is still playing.
			if (Shovel.Animating)
				return;
				
			if (currentState == State.Digging)
				ShovelTappedDigging();

            if (currentState == State.Covering)
                ShovelTappedCovering();
		}

        private void StartDigging()
        {
            currentState = State.Digging;

            currentSpotIndex = 0;

            var spot = Spots[currentSpotIndex];
            var spotPosition = spot.anchoredPosition;
            // Only the first spot uses the onscreen curve; StartDiggingCurrentSpot moves the
            // shovel only for index > 0, so spot 0 is not animated twice.
            StartCoroutine(Extensions.AnimateAnchoredPosition(Shovel.rectTransform, new Vector2(spotPosition.x, spotPosition.y + ShovelOnscreenYOffset), MoveOnscreenCurveAndDuration));

            StartDiggingCurrentSpot();
        }

        private void StartDiggingCurrentSpot()
		{
			diggingCount = 1;
			
			Extensions.PlaySoundGroup(ShovelMoveToNextPositionSound);
			if (currentSpotIndex > 0)
            {
                var spot = Spots[currentSpotIndex];
                var spotPosition = spot.anchoredPosition;
				StartCoroutine(Extensions.AnimateAnchoredPosition(Shovel.rectTransform, new Vector2(spotPosition.x, spotPosition.y + ShovelOnscreenYOffset), MoveToSpotCurveAndDuration));
            }
		}

		void ShovelTappedDigging()
		{
			if (diggingCount == 0)
				return;
				
			var spot = Spots[currentSpotIndex];
        
            Shovel.Dig();
			Extensions.PlaySoundGroup(ShovelDigSound);
			spot.PlayNextStep();
			
			diggingCount--;
			if (diggingCount == 0)
			{
				// The index advances only after the spot's step animation ends; diggingCount stays
				// 0 meanwhile, so extra taps are dropped.
				spot.CallAfterAnimationFinished(() =>
				{
					currentSpotIndex++;
					
					if (currentSpotIndex < Spots.Length)
						StartDiggingCurrentSpot();
					else
					{
						// The next stage starts before the shovel leaves, so the seed bag flies in
						// while the shovel flies out at the last spot's x.
						StartPlanting();
						StartCoroutine(Extensions.AnimateAnchoredPosition(Shovel.rectTransform, new Vector2(Shovel.anchoredPosition.x, ShovelOffscreenY), MoveOffscreenCurveAndDuration));
						Extensions.PlaySoundGroup(ShovelMoveToNextPositionSound);
					}
				});
			}
		}

		void StartPlanting()
		{
			currentState = State.Planting;
			
			currentSpotIndex = 0;
			
			var spot = Spots[currentSpotIndex];
			var spotPosition = spot.anchoredPosition;
			// Same pattern as digging: the onscreen curve brings the bag to spot 0, and later
			// spots use the to-spot curve.
			StartCoroutine(Extensions.AnimateAnchoredPosition(SeedBag.rectTransform, new Vector2(spotPosition.x, spotPosition.y + SeedbagOnscreenYOffset), MoveOnscreenCurveAndDuration));
			
			StartPlantingCurrentSpot();
		}

		void StartPlantingCurrentSpot()
		{
			seedbagCount = 1;
			
			Extensions.PlaySoundGroup(SeedBagFlyingSound);
			if (currentSpotIndex > 0)
			{
				var spot = Spots[currentSpotIndex];
				var spotPosition = spot.anchoredPosition;
				StartCoroutine(Extensions.AnimateAnchoredPosition(SeedBag.rectTransform, new Vector2(spotPosition.x, spotPosition.y + SeedbagOnscreenYOffset), MoveToSpotCurveAndDuration));
			}
		}

		public void SeedbagTapped()
		{
			// Unlike the shovel, the seed bag has one purpose, so it only needs the state check
			// and the count gate.
			if (currentState != State.Planting)
				return;
				
			if (seedbagCount == 0)
				return;
				
			var spot = Spots[currentSpotIndex];

            SeedBag.Shake();
			Extensions.PlaySoundGroup(PlantSeedSound);
			spot.PlayNextStep();
			
			seedbagCount--;
		    Spots[currentSpotIndex].PlaySeedDroppedParticles();
			if (seedbagCount == 0)
			{
				spot.CallAfterAnimationFinished(() =>
				{
					currentSpotIndex++;
					
					if (currentSpotIndex < Spots.Length)
						StartPlantingCurrentSpot();
					else
					{
						// Covering reuses the shovel, which flew offscreen at the end of digging
						// and now returns with the onscreen curve.
						StartCovering();
						StartCoroutine(Extensions.AnimateAnchoredPosition(SeedBag.rectTransform, new Vector2(SeedBag.anchoredPosition.x, SeedbagOffscreenY), MoveOffscreenCurveAndDuration));
						Extensions.PlaySoundGroup(SeedBagFlyingSound);
					}
				});
			}
		}

		void StartCovering()
		{
			currentState = State.Covering;
			
			currentSpotIndex = 0;
			
			var spot = Spots[currentSpotIndex];
			var spotPosition = spot.anchoredPosition;
			StartCoroutine(Extensions.AnimateAnchoredPosition(Shovel.rectTransform, new Vector2(spotPosition.x, spotPosition.y + ShovelOnscreenYOffset), MoveOnscreenCurveAndDuration));
			
			StartCoveringCurrentSpot();
		}

		void StartCoveringCurrentSpot()
		{
			coveringCount = 1;
			
			Extensions.PlaySoundGroup(ShovelMoveToNextPositionSound);
			if (currentSpotIndex > 0)
			{
				var spot = Spots[currentSpotIndex];
				var spotPosition = spot.anchoredPosition;
				StartCoroutine(Extensions.AnimateAnchoredPosition(Shovel.rectTransform, new Vector2(spotPosition.x, spotPosition.y + ShovelOnscreenYOffset), MoveToSpotCurveAndDuration));
			}
		}

		void ShovelTappedCovering()
		{
			if (coveringCount == 0)
				return;
				
			var spot = Spots[currentSpotIndex];

            Shovel.Cover();
			Extensions.PlaySoundGroup(ShovelFillSound);
			spot.PlayNextStep();
			
			coveringCount--;
			if (coveringCount == 0)
			{
				spot.CallAfterAnimationFinished(() =>
				{
					currentSpotIndex++;
					
					if (currentSpotIndex < Spots.Length)
						StartCoveringCurrentSpot();
					else
					{
						StartRaining();
						StartCoroutine(Extensions.AnimateAnchoredPosition(Shovel.rectTransform, new Vector2(Shovel.anchoredPosition.x, ShovelOffscreenY), MoveOffscreenCurveAndDuration));
						Extensions.PlaySoundGroup(ShovelMoveToNextPositionSound);
					}
				});
			}
		}

		void StartRaining()
		{
			currentState = State.Raining;
			
			currentSpotIndex = 0;
			
			var spot = Spots[currentSpotIndex];
			var spotPosition = spot.anchoredPosition;
			// The cloud follows each spot's x but stays at the fixed CloudOnscreenY height.
			StartCoroutine(Extensions.AnimateAnchoredPosition(Cloud.rectTransform, new Vector2(spotPosition.x, CloudOnscreenY), MoveOnscreenCurveAndDuration));
			
			StartRainingCurrentSpot();
		}

		void StartRainingCurrentSpot()
		{
			rainingCount = 1;
			
			Extensions.PlaySoundGroup(CloudMovingSound);
			if (currentSpotIndex > 0)
			{
				var spot = Spots[currentSpotIndex];
				var spotPosition = spot.anchoredPosition;
				StartCoroutine(Extensions.AnimateAnchoredPosition(Cloud.rectTransform, new Vector2(spotPosition.x, CloudOnscreenY), MoveToSpotCurveAndDuration));
			}
		}

		public void CloudTapped()
		{
			if (currentState != State.Raining)
				return;
				
			if (rainingCount == 0)
				return;

			// No PlayNextStep is called here, so there is no spot animation to wait for, and the
			// callback below uses a timed delay instead.
			Cloud.Rain();
		    Spots[currentSpotIndex].PlaySoilWateredParticles();

			Extensions.PlaySoundGroup(CloudWateringSound);
			
			rainingCount--;
			if (rainingCount == 0)
			{
				// For example, with RainingDuration 2 each spot blocks taps for 2 seconds before
				// the cloud moves on.
				this.CallAfterDelay(RainingDuration, () =>
				{
					currentSpotIndex++;
					
					if (currentSpotIndex < Spots.Length)
						StartRainingCurrentSpot();
					else
					{
						StartSunning();
						StartCoroutine(Extensions.AnimateAnchoredPosition(Cloud.rectTransform, new Vector2(Cloud.anchoredPosition.x, CloudOffscreenY), MoveOffscreenCurveAndDuration));
						Extensions.PlaySoundGroup(CloudMovingSound);
					}
				});
			}
		}

		/// <summary>
		/// Sunning has no per-spot walk; the sun only moves vertically, keeping its current x.
		/// </summary>
		void StartSunning()
		{
		    currentState = State.Sunning;

		    StartCoroutine(Extensions.AnimateAnchoredPosition(Sun.rectTransform, new Vector2(Sun.anchoredPosition.x, SunOnscreenY), MoveOnscreenCurveAndDuration));

            // Two taps are needed: the first leaves 1 and plays half-grown effects, the second
            // leaves 0 and plays fully grown effects.
            sunningCount = 2;

			Extensions.PlaySoundGroup(SunMovingSound);
		}

		public void SunTapped()
		{
		    if (currentState != State.Sunning)
		        return;

		    // Blocks the second tap until the first shine clip finishes.
		    if (Sun.Animating)
		        return;
		    
		    if (sunningCount == 0) 
		        return;

            sunningCount--;

		    Sun.Shine();

		    Extensions.PlaySoundGroup(SunShiningSound);

		    Extensions.PlaySoundGroup(PlantsGrowingSound);

		    foreach (var spot in Spots)
		    {
		        // Tracing it: the first tap takes 2 to 1, giving half-grown particles; the second
		        // takes 1 to 0, giving fully grown particles.
		        if (sunningCount == 1)
		            spot.PlayHalfGrownParticles();
		        else
		            spot.PlayFullyGrownParticles();

		        // Each foreach iteration has its own spot variable in C#, so every spot gets its
		        // own delayed PlayNextStep.
		        this.CallAfterDelay(SunTapGrowDelay, () => spot.PlayNextStep());
		    }

		    if (sunningCount == 0)
		    {
                // Set on the second tap before the delays, so success is already true while the
                // character and the finish wait.
                success = true;
                // With the defaults 2 and 3, Finish runs about 5 seconds after the last sun tap.
                this.CallAfterDelay(WaitAfterSunning, () =>
                {
                    PopinCharacter.DoSuccess(false);
                    this.CallAfterDelay(WaitBeforeFinishing, () => Finish());
                });
            }
		}
	}
}

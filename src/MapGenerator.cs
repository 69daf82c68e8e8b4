/*
 * Builds an endless track of slices, keeping twenty of them live in a rolling array and making
 * each new one from a chain of zones. The nested Zone queues slice types for its kind of terrain
 * and turns them one at a time into slices through factory calls. Once its length and queue are
 * spent, it returns the zone that follows: land zones and space ports lead to a starship, a
 * starship lands on the zone it picked, and the tutorial leads to a space port. StartMap must run
 * first to fill the array, and UpdateProgress then recycles the oldest slice as the player
 * advances. RaiseSlicesAfter starts a raise that Update eases out frame by frame, and a static
 * flag makes slices created meanwhile raise too.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapGenerator : MonoBehaviour {

  /// <summary>
  /// Every kind of slice a zone can queue. sliceTypeToSlice maps each value to the factory call
  /// that builds it, so a new value needs a case there as well as a place in ChooseNextSlices.
  /// </summary>
  private enum SliceType {
    Snow_Blank,
    Snow_Rocks,
    Snow_Chasm,
    Snow_Last,
    Snow_First,
    Snow_Speeder,
    Snow_Speeder_Blank,
    Snow_TonTons,

    Forest_Blank,
    Forest_Last,
    Forest_First,
    Forest_SpeederBikeLane,
    Forest_Stream,
    Forest_Trees,

    Desert_Blank,
    Desert_AllBlank,
    Desert_Worm,
    Desert_Rocks,
    Desert_Last,
    Desert_Sarlacc,
    Desert_Sarlacc_NoNewSarlaccs,
    Desert_First,
    Desert_MammothLane,

    Lava_Blank,
    Lava_Last,
    Lava_First,
    Lava_Walkways_Start,
    Lava_Walkways_End,
    Lava_Walkways,
    Lava_FlyingWalkways,
    Lava_FlyingWalkways_Start,
    Lava_FlyingWalkways_End,
    Lava_Chasms,

    Starship_Hallways,
    Starship_Entrance,
    Starship_Exit,
    Starship_Cargo,
    Starship_Cargo_NoBigCrates,
    Starship_Blank,
    Starship_Conveyor,
    Starship_Shockers,
    Starship_ShockersStart,

    Tutorial_CenterPath,
    Tutorial_SecondPath_Exit,
    Tutorial_SecondPath,
    Tutorial_SecondPath_Blockage,
    Tutorial_SecondPath_Zombie,
    Tutorial_FirstKink,
    Tutorial_FirstKink_Pre,
    Tutorial_FirstKink_Post,
    Tutorial_SecondKink,
    Tutorial_SecondKink_Pre,
    Tutorial_SecondKink_Post,
    Tutorial_FirstPath,
    Tutorial_FirstPath_Pistol,
    Tutorial_Sparse,
    Tutorial_Sparse_Zombies,
    Tutorial_Blank,

    SpacePort_Blank,
    SpacePort_Penultimate,
    SpacePort_Ultimate,
    SpacePort_First,
  }

  /// <summary>
  /// Zone kinds. Snow, Forest, Desert and Lava are the ones a starship can land on, through
  /// nextLandingZone.
  /// </summary>
  public enum ZoneType {
    Snow,
    Forest,
    Desert,
    Lava,
    Starship,
    Tutorial,
    SpacePort
  }

  public Object[] slicePrefabs;

  public bool forceTutorial;

  /// <summary>
  /// Live slices ordered from oldest at index 0 to frontmost at the last index. StartMap allocates
  /// twenty, and UpdateProgress shifts them left to append each new one.
  /// </summary>
  private Slice[] slices;

  /// <summary>
  /// Per-axis speed, in units per second, at which Update shrinks raiseOffset toward zero.
  /// RaiseSlicesAfter sets it, and Update eases it toward (1, 1, 1) while a raise runs.
  /// </summary>
  private Vector3 raiseRate = Vector3.zero;

  /// <summary>
  /// Reset to None by Zone.StartZone whenever a new map starts.
  /// </summary>
  public static SoundscapeType lastSoundscape = SoundscapeType.None;


  /// <summary>
  /// One stretch of terrain: a kind, a countdown of remaining slices and a first-in first-out queue
  /// of slice types. ChooseNextSlices refills the queue, MakeNextSlice drains it into slices, and
  /// MakeNextZone decides what comes next. The static fields carry state from one zone to the next.
  /// </summary>
  class Zone {
    private static SliceType lastChosenSliceType;
    /// <summary>
    /// Static so the first slice of a new zone is still fitted to the traversability of the last
    /// slice of the zone before it.
    /// </summary>
    private static Slice lastSlice;
    /// <summary>
    /// Land zone the next starship will end on. StarshipZone picks it when the starship is created,
    /// and MakeNextZone reads it once that starship is spent.
    /// </summary>
    private static ZoneType nextLandingZone;

    private ZoneType zoneType;
    // Number of slices left in this zone
    private int length;
    // Total length of this zone
    private int totalLength;
    // Total number of slices spawned
    private int progress;

    // Slices in queue that haven't been spawned yet
    private List<SliceType> pendingSliceTypes;

    private bool hasFeatureSlice = false;
    private static ZoneType lastZoneType;

    /// <summary>
    /// Makes the first zone of a run. It clears lastSoundscape, then returns the tutorial if it has
    /// not been done yet or forceTutorial is set, marking it done first. Otherwise it returns a
    /// ten-slice zone.
    /// </summary>
    public static Zone StartZone() {
      lastSoundscape = SoundscapeType.None;

      if (GameData.hasDoneTutorial == 0 || MapGenerator.Instance.forceTutorial) {
        GameData.hasDoneTutorial = 1;
        return TutorialZone();
      } else {
        var zone = new Zone();
        zone.zoneType = Probability.GetWeightedChoice(new[] {
              ZoneType.Desert,
              ZoneType.Forest,
              ZoneType.Lava,
              ZoneType.Snow,
            }, new[] {
              1,
              1,
              1,
              1,
            });

        // The zone ends up as a space port. A run that skips the tutorial therefore starts with
        // First, seven Blanks, Penultimate and Ultimate, followed by a starship.
        zone.zoneType = ZoneType.SpacePort;
        // Storing SpacePort here means the first StarshipZone call keeps its first random pick
        // without rerolling, since that pick can never equal SpacePort.
        nextLandingZone = zone.zoneType;

        zone.length = 10;
        zone.totalLength = zone.length;
        zone.progress = 0;
        zone.pendingSliceTypes = new List<SliceType>();
        return zone;
      }
    }

    /// <summary>
    /// The length of 100 only keeps MakeNextSlice from treating the zone as spent. The tutorial's
    /// first ChooseNextSlices call queues the whole fixed sequence and sets length to zero.
    /// </summary>
    public static Zone TutorialZone() {
      var zone = new Zone();
      zone.zoneType = ZoneType.Tutorial;
      zone.length = 100;
      zone.totalLength = zone.length;
      zone.progress = 0;
      zone.pendingSliceTypes = new List<SliceType>();
      return zone;
    }

    public static Zone SnowZone() {
      var zone = new Zone();
      zone.zoneType = ZoneType.Snow;
      // Unity's integer Random.Range excludes its upper bound, so land zones run 40 to 50 slices.
      zone.length = Random.Range(40, 51);
      zone.totalLength = zone.length;
      zone.progress = 0;
      zone.pendingSliceTypes = new List<SliceType>();
      return zone;
    }

    public static Zone ForestZone() {
      var zone = new Zone();
      zone.zoneType = ZoneType.Forest;
      zone.length = Random.Range(40, 51);
      zone.totalLength = zone.length;
      zone.progress = 0;
      zone.pendingSliceTypes = new List<SliceType>();
      return zone;
    }

    public static Zone DesertZone() {
      var zone = new Zone();
      zone.zoneType = ZoneType.Desert;
      zone.length = Random.Range(40, 51);
      zone.totalLength = zone.length;
      zone.progress = 0;
      zone.pendingSliceTypes = new List<SliceType>();
      zone.hasFeatureSlice = false;
      return zone;
    }

    public static Zone LavaZone() {
      var zone = new Zone();
      zone.zoneType = ZoneType.Lava;
      zone.length = Random.Range(40, 51);
      zone.totalLength = zone.length;
      zone.progress = 0;
      zone.pendingSliceTypes = new List<SliceType>();
      return zone;
    }

    public static Zone SpacePortZone() {
      var zone = new Zone();
      zone.zoneType = ZoneType.SpacePort;
      // Three slices come out in the order First, Penultimate, Ultimate, as traced in
      // ChooseNextSlices.
      zone.length = 3;
      zone.totalLength = zone.length;
      zone.progress = 0;
      zone.pendingSliceTypes = new List<SliceType>();
      return zone;
    }

    public static Zone StarshipZone() {
      var zone = new Zone();
      zone.zoneType = ZoneType.Starship;
      // 26 to 36 slices, since the upper bound is exclusive.
      zone.length = Random.Range(26, 37);
      zone.totalLength = zone.length;
      zone.progress = 0;
      zone.pendingSliceTypes = new List<SliceType>();
      // Picks one of the four land zones; if that equals the current nextLandingZone, it rerolls
      // among the other three. The landing zone therefore always changes, and each of the other
      // three has a 1/4 + 1/4 × 1/3 = 1/3 chance. The choice is made here, when the starship is
      // created, and read later by MakeNextZone.
      switch (Random.Range(0, 4)) {
        case 0:
          if (nextLandingZone != ZoneType.Snow) {
            nextLandingZone = ZoneType.Snow;
          } else {
            switch (Random.Range(0, 3)) {
              case 0: nextLandingZone = ZoneType.Forest; break;
              case 1: nextLandingZone = ZoneType.Desert; break;
              default: nextLandingZone = ZoneType.Lava; break;
            }
          }
          break;
        case 1:
          if (nextLandingZone != ZoneType.Forest) {
            nextLandingZone = ZoneType.Forest;
          } else {
            switch (Random.Range(0, 3)) {
              case 0: nextLandingZone = ZoneType.Snow; break;
              case 1: nextLandingZone = ZoneType.Desert; break;
              default: nextLandingZone = ZoneType.Lava; break;
            }
          }
          break;
        case 2:
          if (nextLandingZone != ZoneType.Desert) {
            nextLandingZone = ZoneType.Desert;
          } else {
            switch (Random.Range(0, 3)) {
              case 0: nextLandingZone = ZoneType.Snow; break;
              case 1: nextLandingZone = ZoneType.Forest; break;
              default: nextLandingZone = ZoneType.Lava; break;
            }
          }
          break;
        default:
          if (nextLandingZone != ZoneType.Lava) {
            nextLandingZone = ZoneType.Lava;
          } else {
            switch (Random.Range(0, 3)) {
              case 0: nextLandingZone = ZoneType.Snow; break;
              case 1: nextLandingZone = ZoneType.Desert; break;
              default: nextLandingZone = ZoneType.Forest; break;
            }
          }
          break;
      }
      return zone;
    }

    /**
     * Queues the types of the next slices in this zone, in order
     */
    public void ChooseNextSlices() {
      // Each case appends one or more slice types, then steps length down and progress up. Land
      // zones test length == 1 before progress == 0, so the last slice wins if both could apply.
      // Multi-slice features adjust length and progress by their own amounts before the shared
      // step, so the countdown still ends the zone.
      switch (zoneType) {
        case ZoneType.Snow:
          if (length == 1) {
            // Last
            pendingSliceTypes.Add(SliceType.Snow_Last);
            lastChosenSliceType = SliceType.Snow_Last;
          } else if (progress == 0) {
            // First
            pendingSliceTypes.Add(SliceType.Snow_First);
            lastChosenSliceType = SliceType.Snow_First;
          } else if (progress == 1) {
            // Blank separator
            pendingSliceTypes.Add(SliceType.Snow_Blank);
            lastChosenSliceType = SliceType.Snow_Blank;
          } else {
            // Normal slice
            switch (Probability.GetWeightedChoice(new[] {
              SliceType.Snow_Rocks,
              SliceType.Snow_Chasm,
              SliceType.Snow_Speeder,
              SliceType.Snow_TonTons,
            }, new[] {
              8,
              8,
              1,
              2,
            })) {
              case SliceType.Snow_Rocks:
                pendingSliceTypes.Add(SliceType.Snow_Rocks);
                lastChosenSliceType = SliceType.Snow_Rocks;
                break;
              // The speeder lane is followed by a total-blank slice. The pair counts as a single
              // step of length and progress.
              case SliceType.Snow_Speeder:
                if (progress > 5) {
                  pendingSliceTypes.Add(SliceType.Snow_Speeder);
                  pendingSliceTypes.Add(SliceType.Snow_Speeder_Blank);
                  lastChosenSliceType = SliceType.Snow_Speeder_Blank;
                } else {
                  // Don't allow speeder lane soon.
                  pendingSliceTypes.Add(SliceType.Snow_Rocks);
                  lastChosenSliceType = SliceType.Snow_Rocks;
                }
                break;
              case SliceType.Snow_TonTons:
                if (progress > 5) {
                  pendingSliceTypes.Add(SliceType.Snow_TonTons);
                  lastChosenSliceType = SliceType.Snow_TonTons;
                } else {
                  // Don't allow ton ton lane soon.
                  pendingSliceTypes.Add(SliceType.Snow_Rocks);
                  lastChosenSliceType = SliceType.Snow_Rocks;
                }
                break;
              // Only Snow_Chasm reaches this branch.
              default:
                pendingSliceTypes.Add(SliceType.Snow_Chasm);
                lastChosenSliceType = SliceType.Snow_Chasm;
                break;
            }
          }
          length--;
          progress++;
          break;
        case ZoneType.SpacePort:
          // Here progress == 0 is tested before length. With a length of 3 the order is First
          // (length 3), Penultimate (2), Ultimate (1), so Blank appears only in longer space ports
          // such as the ten-slice start zone.
          if (progress == 0) {
            pendingSliceTypes.Add(SliceType.SpacePort_First);
            lastChosenSliceType = SliceType.SpacePort_First;
          } else if (length == 1) {
            pendingSliceTypes.Add(SliceType.SpacePort_Ultimate);
            lastChosenSliceType = SliceType.SpacePort_Ultimate;
          } else if (length == 2) {
            pendingSliceTypes.Add(SliceType.SpacePort_Penultimate);
            lastChosenSliceType = SliceType.SpacePort_Penultimate;
          } else {
            pendingSliceTypes.Add(SliceType.SpacePort_Blank);
            lastChosenSliceType = SliceType.SpacePort_Blank;
          }
          length--;
          progress++;
          break;
        case ZoneType.Forest:
          if (length == 1) {
            // Last
            pendingSliceTypes.Add(SliceType.Forest_Last);
            lastChosenSliceType = SliceType.Forest_Last;
          } else if (progress == 0) {
            // First
            pendingSliceTypes.Add(SliceType.Forest_First);
            lastChosenSliceType = SliceType.Forest_First;
          } else {
            // Normal Slice.
            switch (Probability.GetWeightedChoice(new[] {
              SliceType.Forest_Trees,
              SliceType.Forest_SpeederBikeLane,
              SliceType.Forest_Stream,
            }, new[] {
              7,
              1,
              1,
            })) {
              case SliceType.Forest_Trees:
                pendingSliceTypes.Add(SliceType.Forest_Trees);
                lastChosenSliceType = SliceType.Forest_Trees;
                break;
              case SliceType.Forest_SpeederBikeLane:
                // Limit early speeder bike lanes.
                if (progress > 5) {
                  pendingSliceTypes.Add(SliceType.Forest_SpeederBikeLane);
                  lastChosenSliceType = SliceType.Forest_SpeederBikeLane;
                } else {
                  pendingSliceTypes.Add(SliceType.Forest_Trees);
                  lastChosenSliceType = SliceType.Forest_Trees;
                }
                break;
              case SliceType.Forest_Stream:
                // Queues one to three stream slices. For example, with streamCount 3 and length
                // 20, length drops by Mathf.Min(3, 20) - 2 = 1 to 19, progress rises by
                // Mathf.Min(3, 19) - 2 = 1, and the shared step below adds one more.
                if (progress > 5) {
                  int streamCount = Random.Range(1, 4);
                  for (int i = 0; i < streamCount; i++) {
                    pendingSliceTypes.Add(SliceType.Forest_Stream);
                  }
                  lastChosenSliceType = SliceType.Forest_Stream;
                  length -= (Mathf.Min(streamCount, length) - 2);
                  progress += (Mathf.Min(streamCount, length) - 2);
                }
                // Runs whether or not a stream was queued. The stream branch therefore always ends
                // with a trees slice, and the early fallback is a single trees slice.
                pendingSliceTypes.Add(SliceType.Forest_Trees);
                lastChosenSliceType = SliceType.Forest_Trees;
                break;
            }
          }
          length--;
          progress++;
          break;

        case ZoneType.Desert:
          if (length == 1) {
            // Last
            pendingSliceTypes.Add(SliceType.Desert_Last);
            lastChosenSliceType = SliceType.Desert_Last;
          } else if (progress == 0) {
            // First
            pendingSliceTypes.Add(SliceType.Desert_First);
            lastChosenSliceType = SliceType.Desert_First;
          } else if (progress == 1) {
            // Blank separator
            pendingSliceTypes.Add(SliceType.Desert_Blank);
            lastChosenSliceType = SliceType.Desert_Blank;
          } else {
            // Normal slice
            if (Random.Range(0, 8) == 0 && length > 5) { // 1 in 8 chance.
              pendingSliceTypes.Add(SliceType.Desert_Sarlacc);
              pendingSliceTypes.Add(SliceType.Desert_Sarlacc_NoNewSarlaccs);
              pendingSliceTypes.Add(SliceType.Desert_Sarlacc_NoNewSarlaccs);
              pendingSliceTypes.Add(SliceType.Desert_Sarlacc_NoNewSarlaccs);
              lastChosenSliceType = SliceType.Desert_Sarlacc_NoNewSarlaccs;
              length -= 3;
              progress += 3;
            } else {
              // Values 0 to 9 give a worm on 0 or 1 (20%), a mammoth lane on 2 (10%) and rocks
              // otherwise (70%).
              switch (Random.Range(0, 10)) {
                case 0:
                case 1:
                  pendingSliceTypes.Add(SliceType.Desert_Worm);
                  lastChosenSliceType = SliceType.Desert_Worm;
                  break;
                case 2:
                  // Empty slices suck; don't allow them this early.
                  if (progress > 5) {
                    pendingSliceTypes.Add(SliceType.Desert_MammothLane);
                    pendingSliceTypes.Add(SliceType.Desert_AllBlank);
                    lastChosenSliceType = SliceType.Desert_AllBlank;
                  } else {
                    pendingSliceTypes.Add(SliceType.Desert_Rocks);
                    lastChosenSliceType = SliceType.Desert_Rocks;
                  }
                  break;
                default:
                  pendingSliceTypes.Add(SliceType.Desert_Rocks);
                  lastChosenSliceType = SliceType.Desert_Rocks;
                  break;
              }
            }
          }
          length--;
          progress++;
          break;

        case ZoneType.Tutorial:
          // The tutorial is a fixed run of sixteen slices: ten center paths, the first kink with
          // its lead-in, the second kink with its lead-in and follow-up, then the zombie path.
          // Setting length to zero makes MakeNextSlice return null once these are drained, which
          // moves on to a space port.
          for (int i = 0; i < 10; i++) {
            pendingSliceTypes.Add(SliceType.Tutorial_CenterPath);
          }
          pendingSliceTypes.Add(SliceType.Tutorial_FirstKink_Pre);
          pendingSliceTypes.Add(SliceType.Tutorial_FirstKink);
          pendingSliceTypes.Add(SliceType.Tutorial_SecondKink_Pre);
          pendingSliceTypes.Add(SliceType.Tutorial_SecondKink);
          pendingSliceTypes.Add(SliceType.Tutorial_SecondKink_Post);
          pendingSliceTypes.Add(SliceType.Tutorial_SecondPath_Zombie);
          length = 0;
          break;

        case ZoneType.Lava:
          if (length == 1) {
            // Last
            pendingSliceTypes.Add(SliceType.Lava_Last);
            lastChosenSliceType = SliceType.Lava_Last;
          } else if (progress == 0) {
            // First
            pendingSliceTypes.Add(SliceType.Lava_First);
            lastChosenSliceType = SliceType.Lava_First;
          } else {
            // Normal slice
            if (Random.Range(0, 5) == 0 && progress > 5) { // 1 in 5 chance
              // Catwalks
              if (Random.Range(0, 3) != 0) {
                pendingSliceTypes.Add(SliceType.Lava_Walkways_Start);
                int catwalkCount = Random.Range(6, 12);
                for (int i = 0; i < catwalkCount; i++) {
                  pendingSliceTypes.Add(SliceType.Lava_Walkways);
                }
                pendingSliceTypes.Add(SliceType.Lava_Walkways_End);
                // Example: catwalkCount 8 with length 30 lowers length to 24, then progress rises
                // by Mathf.Min(8, 24) - 2 = 6. With the closing step, length falls from 30 to 23
                // across this call.
                length -= (Mathf.Min(catwalkCount, length) - 2);
                progress += (Mathf.Min(catwalkCount, length) - 2);
              } else {
                pendingSliceTypes.Add(SliceType.Lava_FlyingWalkways_Start);
                int catwalkCount = Random.Range(4, 6);
                for (int i = 0; i < catwalkCount; i++) {
                  pendingSliceTypes.Add(SliceType.Lava_FlyingWalkways);
                }
                pendingSliceTypes.Add(SliceType.Lava_FlyingWalkways_End);
                length -= (Mathf.Min(catwalkCount, length) - 2);
                progress += (Mathf.Min(catwalkCount, length) - 2);
              }
              pendingSliceTypes.Add(SliceType.Lava_Chasms);
              lastChosenSliceType = SliceType.Lava_Chasms;
            } else {
              pendingSliceTypes.Add(SliceType.Lava_Chasms);
              lastChosenSliceType = SliceType.Lava_Chasms;
            }
          }
          length--;
          progress++;
          break;

        case ZoneType.Starship:
          // The first starship slice also resets Starship.entranceProgress and
          // Starship.exitProgress. Entrance slices continue through progress 5, so six of them
          // open the ship, and exit slices take over once seven or fewer remain.
          if (progress == 0) {
            // First
            pendingSliceTypes.Add(SliceType.Starship_Entrance);
            lastChosenSliceType = SliceType.Starship_Entrance;
            Starship.entranceProgress = 0;
            Starship.exitProgress = 0;
          } else if (progress <= 5) {
            pendingSliceTypes.Add(SliceType.Starship_Entrance);
            lastChosenSliceType = SliceType.Starship_Entrance;
          } else if (length <= 7) {
            pendingSliceTypes.Add(SliceType.Starship_Exit);
            lastChosenSliceType = SliceType.Starship_Exit;
          } else {
            // Add some empty space.
            int hallwayCount = Mathf.Min(Random.Range(5, 10), length - 7);
            for (int i = 0; i < hallwayCount; i++) {
              pendingSliceTypes.Add(SliceType.Starship_Hallways);
              lastChosenSliceType = SliceType.Starship_Hallways;
              length--;
              progress++;
            }

            // Cargo uses the length left after the hallways, with the same cap. A run of five
            // without shockers is Blank, Cargo, Cargo, Cargo_NoBigCrates, Blank. With shockers
            // (half the time, and only for four or more) it is Blank, ShockersStart, Shockers,
            // Shockers, Shockers.
            int cargoCount = Mathf.Min(Random.Range(5, 10), length - 7);
            bool hasShockers = (Random.Range(0, 2) == 0 && cargoCount >= 4);
            for (int i = 0; i < cargoCount; i++) {
              if (i == 0 || i == cargoCount - 1) {
                if (hasShockers && i == cargoCount - 1) {
                  pendingSliceTypes.Add(SliceType.Starship_Shockers);
                  lastChosenSliceType = SliceType.Starship_Shockers;
                } else {
                  pendingSliceTypes.Add(SliceType.Starship_Blank);
                  lastChosenSliceType = SliceType.Starship_Blank;
                }
              } else if (i == cargoCount - 2) {
                if (hasShockers) {
                  pendingSliceTypes.Add(SliceType.Starship_Shockers);
                  lastChosenSliceType = SliceType.Starship_Shockers;
                } else {
                  pendingSliceTypes.Add(SliceType.Starship_Cargo_NoBigCrates);
                  lastChosenSliceType = SliceType.Starship_Cargo_NoBigCrates;
                }
              } else {
                if (hasShockers) {
                  if (i == 1) {
                    pendingSliceTypes.Add(SliceType.Starship_ShockersStart);
                    lastChosenSliceType = SliceType.Starship_ShockersStart;
                  } else {
                    pendingSliceTypes.Add(SliceType.Starship_Shockers);
                    lastChosenSliceType = SliceType.Starship_Shockers;
                  }
                } else {
                  pendingSliceTypes.Add(SliceType.Starship_Cargo);
                  lastChosenSliceType = SliceType.Starship_Cargo;
                }
              }
              length--;
              progress++;
            }
            // The loops already counted every slice they queued. This undoes the shared step
            // below, so length and progress move by exactly hallwayCount + cargoCount, and length
            // stays at 7 or more.
            length++;
            progress--;
          }
          length--;
          progress++;
          break;
      }
    }

    // Turn the next pending slice type into the actual slice
    public Slice MakeNextSlice(int coverage) {
      // Null signals that this zone is spent. makeNextSlice then asks MakeNextZone for the next
      // zone and takes its first slice.
      if (length <= 0 && pendingSliceTypes.Count == 0) {
        return null;
      }

      // If we don't have any pendings slices we still have length left before the next zone,
      // see if we can add another fluff slice.
      if (pendingSliceTypes.Count == 0) {
        ChooseNextSlices();
      }

      // The queue is first-in first-out, so multi-slice features come out in the order
      // ChooseNextSlices queued them.
      var nextType = pendingSliceTypes[0];
      pendingSliceTypes.RemoveAt(0);

      // The factory gets the previous slice's traversability, or an empty array while no slice has
      // been made yet.
      var slice = sliceTypeToSlice(coverage, nextType, lastSlice != null ? lastSlice.Traversability() : new bool[] {});
      lastSlice = slice;

      // While a raise is running, new slices are raised as they are made, so they line up with
      // those RaiseSlicesAfter already raised.
      if (MapGenerator.raising) {
        slice.Raise();
      }
      return slice;
    }

    // Instantiate the Zone for the next Slice
    public Zone MakeNextZone(int coverage) {
      lastZoneType = zoneType;

      // Land zones and space ports lead to a starship, and the tutorial leads to a space port. A
      // spent starship lands on nextLandingZone, with Desert for any value that is not a land
      // zone.
      switch (zoneType) {
        case ZoneType.Snow:
        case ZoneType.Forest:
        case ZoneType.Desert:
        case ZoneType.Lava:
        case ZoneType.SpacePort:
          return StarshipZone();
        case ZoneType.Tutorial:
          return SpacePortZone();
        default: {
          switch (nextLandingZone) {
            case ZoneType.Snow:
              return SnowZone();
            case ZoneType.Forest:
              return ForestZone();
            case ZoneType.Desert:
              return DesertZone();
            case ZoneType.Lava:
              return LavaZone();
          }
          return DesertZone();
        }
      }
    }

    /// <summary>
    /// Maps a slice type to its factory call. Most factories also get the previous traversability;
    /// the fixed tutorial pieces get only coverage. Paired types share one factory and differ by a
    /// flag, for example Desert_Blank and Desert_AllBlank, or the ground and flying walkway start
    /// and end slices.
    /// </summary>
    private Slice sliceTypeToSlice(int coverage, SliceType sliceType, bool[] previousTraversability) {
      switch (sliceType) {
        case SliceType.Tutorial_CenterPath:
          return Tutorial.CreateCenterPath(coverage);
        case SliceType.Tutorial_SecondPath:
          return Tutorial.CreateSecondPath(coverage);
        case SliceType.Tutorial_SecondPath_Exit:
          return Tutorial.CreateSecondPathExit(coverage);
        case SliceType.Tutorial_SecondPath_Blockage:
          return Tutorial.CreateSecondPathBlockage(coverage);
        case SliceType.Tutorial_SecondPath_Zombie:
          return Tutorial.CreateSecondPathZombie(coverage);
        case SliceType.Tutorial_FirstKink:
          return Tutorial.CreateFirstKink(coverage);
        case SliceType.Tutorial_FirstKink_Pre:
          return Tutorial.CreateFirstKinkPre(coverage);
        case SliceType.Tutorial_FirstKink_Post:
          return Tutorial.CreateFirstKinkPost(coverage);
        case SliceType.Tutorial_SecondKink:
          return Tutorial.CreateSecondKink(coverage);
        case SliceType.Tutorial_SecondKink_Pre:
          return Tutorial.CreateSecondKinkPre(coverage);
        case SliceType.Tutorial_SecondKink_Post:
          return Tutorial.CreateSecondKinkPost(coverage);
        case SliceType.Tutorial_FirstPath:
          return Tutorial.CreateFirstPath(coverage);
        case SliceType.Tutorial_FirstPath_Pistol:
          return Tutorial.CreateFirstPathPistol(coverage);
        case SliceType.Tutorial_Blank:
          return Tutorial.CreateBlank(coverage, previousTraversability);
        case SliceType.Tutorial_Sparse:
          return Tutorial.CreateSparse(coverage, previousTraversability);
        case SliceType.Tutorial_Sparse_Zombies:
          return Tutorial.CreateSparseZombies(coverage, previousTraversability);
        case SliceType.Snow_Blank:
          return Snow.CreateBlank(coverage, previousTraversability);
        case SliceType.Snow_Rocks:
          return Snow.CreateRocks(coverage, previousTraversability);
        case SliceType.Snow_Chasm:
          return Snow.CreateChasm(coverage, previousTraversability);
        case SliceType.Snow_Last:
          return Snow.CreateLast(coverage, previousTraversability);
        case SliceType.Snow_First:
          return Snow.CreateFirst(coverage, previousTraversability);
        case SliceType.Snow_Speeder:
          return SnowSpeederLane.Create(coverage, previousTraversability);
        case SliceType.Snow_Speeder_Blank:
          return Snow.CreateTotalBlank(coverage, previousTraversability);
        case SliceType.Snow_TonTons:
          return TonTonLane.Create(coverage, previousTraversability);
        case SliceType.Forest_Blank:
          return Forest.CreateBlank(coverage, previousTraversability);
        case SliceType.Forest_Last:
          return Forest.CreateLast(coverage, previousTraversability);
        case SliceType.Forest_First:
          return Forest.CreateFirst(coverage, previousTraversability);
        case SliceType.Forest_SpeederBikeLane:
          return SpeederBikeLane.Create(coverage, previousTraversability);
        case SliceType.Forest_Stream:
          return Water.Create(coverage, false, previousTraversability);
        case SliceType.Forest_Trees:
          return Forest.CreateTrees(coverage, previousTraversability);
        case SliceType.Desert_Blank:
          return Desert.CreateBlank(coverage, previousTraversability, false);
        case SliceType.Desert_AllBlank:
          return Desert.CreateBlank(coverage, previousTraversability, true);
        case SliceType.Desert_Rocks:
          return Desert.CreateRocks(coverage, previousTraversability);
        case SliceType.Desert_Worm:
          return Desert.CreateWorm(coverage, previousTraversability);
        case SliceType.Desert_Last:
          return Desert.CreateLast(coverage, previousTraversability);
        case SliceType.Desert_First:
          return Desert.CreateFirst(coverage, previousTraversability);
        case SliceType.Desert_Sarlacc:
          return Desert.CreateSarlacc(coverage, previousTraversability, true);
        case SliceType.Desert_Sarlacc_NoNewSarlaccs:
          return Desert.CreateSarlacc(coverage, previousTraversability, false);
        case SliceType.Desert_MammothLane:
          return MammothLane.Create(coverage, previousTraversability);
        case SliceType.Lava_Blank:
          return Lava.CreateBlank(coverage, previousTraversability);
        case SliceType.Lava_Last:
          return Lava.CreateLast(coverage, previousTraversability);
        case SliceType.Lava_First:
          return Lava.CreateFirst(coverage, previousTraversability);
        case SliceType.Lava_Walkways_Start:
          return Lava.StartWalkways(coverage, previousTraversability, false);
        case SliceType.Lava_Walkways_End:
          return Lava.EndWalkways(coverage, previousTraversability, false);
        case SliceType.Lava_FlyingWalkways_Start:
          return Lava.StartWalkways(coverage, previousTraversability, true);
        case SliceType.Lava_FlyingWalkways_End:
          return Lava.EndWalkways(coverage, previousTraversability, true);
        case SliceType.Lava_Walkways:
          return LavaPlatforms.CreateWalkways(coverage, previousTraversability, false);
        case SliceType.Lava_FlyingWalkways:
          return LavaFlyingPlatforms.Create(coverage, false, previousTraversability);
        case SliceType.Lava_Chasms:
          return Lava.CreateChasm(coverage, previousTraversability);
        case SliceType.Starship_Hallways:
          return Starship.CreateHallways(coverage, previousTraversability);
        case SliceType.Starship_Entrance:
          return Starship.CreateEntrance(coverage, previousTraversability);
        case SliceType.Starship_Exit:
          return Starship.CreateExit(coverage, previousTraversability);
        case SliceType.Starship_Cargo:
          return Starship.CreateCargo(coverage, previousTraversability, true);
        case SliceType.Starship_Cargo_NoBigCrates:
          return Starship.CreateCargo(coverage, previousTraversability, false);
        case SliceType.Starship_Blank:
          return Starship.CreateBlank(coverage, previousTraversability);
        case SliceType.Starship_Conveyor:
          return StarshipConveyor.Create(coverage, previousTraversability);
        case SliceType.Starship_Shockers:
          return Starship.CreateShockers(coverage, previousTraversability, false);
        case SliceType.Starship_ShockersStart:
          return Starship.CreateShockers(coverage, previousTraversability, true);
        case SliceType.SpacePort_Blank:
          return SpacePort.CreateBlank(coverage, previousTraversability);
        case SliceType.SpacePort_Penultimate:
          return SpacePort.CreatePenultimate(coverage, previousTraversability);
        case SliceType.SpacePort_Ultimate:
          return SpacePort.CreateUltimate(coverage, previousTraversability);
        case SliceType.SpacePort_First:
          return SpacePort.CreateFirst(coverage, previousTraversability);
      }

      // Reached only by a value that matches no case above.
      return Desert.CreateBlank(coverage, previousTraversability, false);
    }
  }

  private Zone currentZone;

  /// <summary>
  /// Looks up the scene's MapGenerator on first use and caches it. Zone.StartZone reads
  /// forceTutorial through it.
  /// </summary>
  private static MapGenerator _instance;
  public static MapGenerator Instance { get {
    if (_instance == null) {
      _instance = Object.FindObjectOfType<MapGenerator>();
    }
    return _instance;
  }}

  private bool lastWaterDirection;
  private int lastRoadDir;
  private int roads;
  private int waters;

  /// <summary>
  /// Walks from the front of the array backwards. Once the given slice is found, every older slice
  /// (lower index) is dropped, but not the slice itself; a slice that is not in the array drops
  /// nothing.
  /// </summary>
  public void DropSlicesBefore(Slice slice, bool verticalOnly = false) {
    bool dropping = false;
    for (int i = slices.Length - 1; i >= 0; --i) {
      if (dropping) {
        slices[i].Drop(verticalOnly);
      } else if (slices[i] == slice) {
        dropping = true;
      }
    }
  }

  /// <summary>
  /// Shared offset that Update eases toward zero. A new raise starts it at 20 units forward only if
  /// it is already zero, so a raise in progress keeps its current offset.
  /// </summary>
  public static Vector3 raiseOffset = Vector3.zero;
  /// <summary>
  /// Also read by Zone.MakeNextSlice, so slices created mid-raise are raised too.
  /// </summary>
  private static bool raising = false;
  /// <summary>
  /// Raises the given slice and every newer one, then sets the static flag that lets Update run the
  /// easing. The local raising inside the loop shadows the static field, which is set only after
  /// the loop, even when the slice is not found.
  /// </summary>
  public void RaiseSlicesAfter(Slice slice) {
    if (raiseOffset == Vector3.zero) {
      raiseOffset = 20 * Vector3.forward;
    }
    // The rate is 5 units per second backward on z and zero on y. Update uses only its absolute
    // values.
    raiseRate = 5 * Vector3.back;
    bool raising = false;
    for (int i = 0; i < slices.Length; ++i) {
      if (raising) {
        slices[i].Raise();
      } else if (slices[i] == slice) {
        slices[i].Raise();
        raising = true;
      }
    }
    MapGenerator.raising = true;
  }

  // Returns the amount covered by the initial map
  public int StartMap() {
    // Starts a fresh zone chain and fills all twenty slots with coverage -8 through 11. This must
    // run before SliceAt, SliceAtIndex or UpdateProgress, which read the array.
    slices = new Slice[20];

    currentZone = Zone.StartZone();

    int initial = -8;
    for (int i = 0; i < slices.Length; ++i) {
      var slice = makeNextSlice(initial++, i);
      slices[i] = slice;
    }

    return 8;
  }

  /// <summary>
  /// Rounds z to the nearest integer and scans for the slice whose Index() matches, returning null
  /// if none of the twenty do.
  /// </summary>
  public Slice SliceAt(float z) {
    int intZ = (int)Mathf.Round(z);
    foreach (Slice slice in slices) {
      if (slice.Index() == intZ) {
        return slice;
      }
    }
    return null;
  }

  public Slice SliceAtIndex(int ind) {
    // Out-of-range positions give null instead of throwing.
    if (ind < 0 || ind >= slices.Length) {
      return null;
    }
    return slices[ind];
  }

  /// <summary>
  /// Each frame during a raise, moves the y and z parts of raiseOffset toward zero at the current
  /// rate, leaves x alone, and ends the raise when both reach zero. The rate vector itself moves
  /// 0.5 per second along the line to (1, 1, 1), so the z speed of 5 slows by just under 0.5 per
  /// second. From the 20-unit start, z reaches zero after about five and a half seconds.
  /// </summary>
  void Update() {
    if (!raising) {
      return;
    }
    float newOffsetY = Mathf.MoveTowards(raiseOffset.y, 0, Mathf.Abs(raiseRate.y) * Time.deltaTime);
    float newOffsetZ = Mathf.MoveTowards(raiseOffset.z, 0, Mathf.Abs(raiseRate.z) * Time.deltaTime);
    raiseOffset = new Vector3(raiseOffset.x, newOffsetY, newOffsetZ);
    if (newOffsetY == 0 && newOffsetZ == 0) {
      raising = false;
    }
    raiseRate = Vector3.MoveTowards(raiseRate, new Vector3(1, 1, 1), 0.5f * Time.deltaTime);
  }

  // Prompts a map update based on how far the player has progressed. Possibly updates and 
  // returns current new coverage.
  // Returns -1 if new slice was created.
  public int UpdateProgress(int progress) {
    // Only the frontmost slice is checked. When it is fewer than 10 ahead of progress, the oldest
    // slice is cleaned up, the rest shift down one place, and a new slice with coverage frontmost
    // + 1 is appended. For example, frontmost 11 and progress 2 gives 9, so the new slice gets
    // coverage 12. At most one slice is added per call.
    int frontmost = slices[slices.Length - 1].Index();
    if (frontmost - progress < 10) {
      slices[0].CleanUp();
      for (int i = 0; i < slices.Length - 1; ++i) {
        slices[i] = slices[i + 1];
      }
      slices[slices.Length - 1] = makeNextSlice(frontmost + 1, slices.Length - 1);
      // After the shift, slices[0] is the oldest live slice, and its index becomes the camera's
      // lower z limit.
      CameraFollow.IncreaseMinZ(slices[0].Index());
      return -1;
    }
    return 0;
  }

  /// <summary>
  /// When the current zone is spent, the next zone replaces it and supplies the slice. A new zone
  /// always has length left and an empty queue, so its first call queues a type and returns a
  /// slice.
  /// </summary>
  private Slice makeNextSlice(int coverage, int ind) {
    var slice = currentZone.MakeNextSlice(coverage);
    if (slice == null) {
      currentZone = currentZone.MakeNextZone(coverage);
      slice = currentZone.MakeNextSlice(coverage);
    }

    return slice;
  }


}

/*
 * A Wall is a pooled ring of 100 slots, 3.6 degrees each, placed at a depth z. Populate fills the
 * slots with coloured WallFragments and returns the angle of the dominant colour's arc; given no
 * colours, it places a ColorBump instead. Collides uses the wall's current rotation to decide
 * whether the ball at a given z is short of the wall, in a gap, on a wrong colour, or on a
 * breakable run. For a breakable run it calls Explode, which scores, plays feedback and flings the
 * run's fragments on pooled pivots that Update animates. Every enabled wall is tracked statically
 * so that KillAll can recycle them.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Wall : Recyclable<Wall> {
    public enum CollisionType {
        NotThereYet = 0,
        WrongColor = 1,
        Hole = 2,
        RightColor = 3
    }

    /// <summary>
    /// Per-frame motion of one broken piece: its pivot turns by rotAxis degrees per second and
    /// moves by direction units per second, both scaled by Time.deltaTime. End hands the pivot back
    /// to the shared pool.
    /// </summary>
    private readonly struct FragmentAnimation {
        private readonly Transform target;
        private readonly Vector3 rotAxis;
        private readonly Vector3 direction;
        public FragmentAnimation(Transform target, Vector3 rotAxis, Vector3 direction) {
            this.target = target;
            this.rotAxis = rotAxis;
            this.direction = direction;
        }
        
        public void Update() {
            target.Rotate(Time.deltaTime * rotAxis);
            target.position += Time.deltaTime * direction;
        }
        
        public void End() {
            pivots.Add(target);
        }
    } 

    /// <summary>
    /// Every enabled wall is added here; entries leave only through the Clear in KillAll.
    /// </summary>
    private static readonly HashSet<Wall> walls = new HashSet<Wall>();
    /// <summary>
    /// Static pool of empty pivot transforms shared by all walls; GetPivot makes a new GameObject
    /// when it is empty.
    /// </summary>
    private static Pool<Transform> pivots = new Pool<Transform>();

    public static void KillAll() {
        foreach(Wall wall in walls) {
            wall.Kill();
        }
        
        walls.Clear();
    }
    
    private PerfectStar perfectStar;
    private ColorBump colorBump;
    /// <summary>
    /// Slot i sits at local angle i * 3.6 degrees, so the 100 slots cover the full circle; a null
    /// slot is a gap the ball passes through.
    /// </summary>
    private readonly WallFragment[] fragments = new WallFragment[100];
    private bool spinning;
    /// <summary>
    /// Set by Chain and reset to 0 on enable. A nonzero value makes Explode keep the current
    /// perfect streak instead of changing it.
    /// </summary>
    private int chained;
    private float z;
    /// <summary>
    /// Non-null while broken pieces are animating; Update drives it and EndExplode returns its
    /// pivots.
    /// </summary>
    private FragmentAnimation[] exploding;

    protected override void Awake() {
        base.Awake();

        // Starts disabled, so Update does nothing until Populate spins the wall or Explode starts
        // an animation.
        enabled = false;
    }
    
    protected override void OnEnabled() {
        // Random start rotation in whole slots: Range(0, 100) gives 0 to 99, times 3.6 degrees, so
        // slot edges stay on multiples of 3.6.
        transform.eulerAngles = new Vector3(0f, 0f, Random.Range(0, 100) * 3.6f);
        
        walls.Add(this);
        chained = 0;
    }

    protected override void OnDisabled() {
        if(perfectStar != null) {
            perfectStar.Kill();
            perfectStar = null;
        }

        transform.parent = null;
        
        // Ends any running break animation and returns its pivots to the pool before the fragments
        // are killed below.
        EndExplode();
        
        if(colorBump != null) {
            colorBump.Kill();
            colorBump = null;
            // A bump wall has no fragments, so nothing else needs recycling.
            return;
        } else {
            for(int i = 0; i < 100; ++i) {
                WallFragment fragment = fragments[i];
                if(fragment == null) {
                    continue;
                }
                
                fragment.Kill();
                fragments[i] = null;
            }
        }
        
        spinning = false;
    }

    /// <summary>
    /// Returns the world z angle of the middle of the dominant colour's arc, or 0 for a bump wall.
    /// colors is shuffled in place, so the caller's array order changes.
    /// </summary>
    public float Populate(Color[] colors, Color dominant, bool spin, bool noPerfect) {
        if(colors == null) {
            // No colours means this wall is a single ColorBump at the wall's position instead of a
            // ring of fragments.
            ColorBump bump = Recyclable<ColorBump>.Get();
            bump.transform.position = transform.position;
            colorBump = bump;
            bump.SetColor(dominant);

            return 0f;
        }
        
        int dominantIndex1 = 0;
        int dominantIndex2 = 0;
        int dominantIndex3 = 0;
        
        // Shuffle
        for(int i = 0; i < colors.Length; ++i) {
            // Fisher–Yates shuffle. dominantIndex1 ends as the last position that receives a
            // colour equal to dominant, or stays 0 when dominant is absent.
            int j = Random.Range(i, colors.Length);
            Color temp = colors[j];
            if(temp == dominant) {
                dominantIndex1 = i;
            }
            
            colors[j] = colors[i];
            colors[i] = temp;
        }
        
        int length = colors.Length;

        float[] borders;
        float total;
        if(spin) {
            spinning = true;
            
            // Fill up - every other fragment skipped
            length *= 2;
            // Each colour is followed by a gap band, so odd bands become holes; doubling
            // dominantIndex1 keeps it on that colour's even band.
            dominantIndex1 *= 2;
            
            borders = new float[length];
            // Spin bands all have width 1, so border i is i + 1 and total is the band count.
            total = length;
            for(int i = 0; i < length; ++i) {
                borders[i] = i + 1;
            }
        } else {
            borders = new float[length];
            total = 0f;
            for(int i = 0; i < length; ++i) {
                // Every colour gets the same COLOR_WEIGHT, so the cumulative borders divide the
                // circle into equal bands.
                total += Parameters.COLOR_WEIGHT;
                borders[i] = total;
            }
        }
        
        // total becomes the weight covered by one slot, so the 100 slots walk the full border
        // range, and length-- below caps index at the last band. Example: three colours with spin
        // give six bands and a step of 0.06, so slots 0 to 16 take colour 0 and slot 17 starts the
        // first gap.
        total *= 0.01f;
        float current = 0f;
        length--;
        int index = 0;

        // Covers the dominant band being band 0, which the loops below never step into and so
        // never record.
        if(index == dominantIndex1) {
            dominantIndex2 = 0;
        }
        
        if(spin) {
            for(int i = 0; i < 100; ++i) {
                // Advances to the band that contains this slot's start. dominantIndex2 records the
                // first slot of the dominant band, and dominantIndex3, set below, the last.
                while(index < length && current >= borders[index]) {
                    index++;
                    if(index == dominantIndex1) {
                        dominantIndex2 = i;
                    }
                }

                current += total;

                if(index == dominantIndex1) {
                    dominantIndex3 = i;
                }

                // Even bands hold colours and odd bands stay empty, so the colour index is band /
                // 2.
                if(index % 2 == 0) {
                    WallFragment fragment = Recyclable<WallFragment>.Get();
                    fragment.transform.SetParent(transform);
                    fragment.transform.localEulerAngles = new Vector3(0f, 0f, i * 3.6f);
                    fragment.transform.localPosition = Vector3.zero;
                    fragment.SetColor(colors[index / 2]);
                    
                    fragments[i] = fragment;
                } else {
                    fragments[i] = null;
                }
            }

            enabled = true;
        } else {
            for(int i = 0; i < 100; ++i) {
                while(index < length && current >= borders[index]) {
                    index++;
                    if(index == dominantIndex1) {
                        dominantIndex2 = i;
                    }
                }

                current += total;
                
                if(index == dominantIndex1) {
                    dominantIndex3 = i;
                }
                
                WallFragment fragment = Recyclable<WallFragment>.Get();
                fragment.transform.SetParent(transform);
                fragment.transform.localEulerAngles = new Vector3(0f, 0f, i * 3.6f);
                fragment.transform.localPosition = Vector3.zero;
                fragment.SetColor(colors[index]);
                    
                fragments[i] = fragment;
            }
        }

        // Middle slot of the dominant arc; for example, a first slot of 34 and a last slot of 50
        // pick slot 42.
        float angle = fragments[(dominantIndex2 + dominantIndex3) / 2].transform.eulerAngles.z;

        if(!spin && !noPerfect) {
            // Only non-spinning walls get a perfect star. It sits on the dominant arc, 0.11 units
            // toward smaller z, and is parented to the wall's parent, so it does not follow the
            // wall's own rotation.
            perfectStar = Recyclable<PerfectStar>.Get();
            perfectStar.transform.eulerAngles = new Vector3(0f, 0f, angle);
            perfectStar.transform.position = new Vector3(0f, 0f, transform.position.z - 0.1f - 0.01f);
            perfectStar.transform.SetParent(transform.parent);
        }

        return angle;
    }

    /// <summary>
    /// Sets the wall's rotation directly and marks it as chained; Explode uses number to choose the
    /// vibration and to keep the streak.
    /// </summary>
    public void Chain(float angle, int number) {
        transform.eulerAngles = new Vector3(0f, 0f, angle);
        chained = number;
    }
    
    public void SetZ(float z) {
        this.z = z;
        transform.position = new Vector3(0f, 0f, z);
    }
    
    /// <summary>
    /// Returns NotThereYet while the wall is more than 0.345 ahead of z. A ball already past the
    /// wall gives a negative rest and is still tested.
    /// </summary>
    public CollisionType Collides(float z, bool isGodMode) {
        float rest = this.z - z;
        
        if(rest > 0.3450f) {
            return CollisionType.NotThereYet;
        }

        // A bump wall is always passed: it reports its colour through Neuron and returns Hole.
        if(colorBump != null) {
            Neuron.ColorChanged(colorBump.GetColor());
            Device.Vibrate(Vibration.Light, false);
            return CollisionType.Hole;
        }
        
        // The ball sits at world angle 0, so in the wall's own frame it is at minus the wall's
        // rotation.
        float angle = -transform.eulerAngles.z;
        
        bool perfect;
        if(perfectStar != null) {
            float starAngle = perfectStar.transform.eulerAngles.z % 360f;
            if(starAngle > 180f) {
                starAngle = 360f - starAngle;
            }
            perfect = Mathf.Abs(starAngle) <= 14f;
        } else {
            perfect = false;
        }
        
        float angle0 = angle + 0.8533414f;

        // The two probes sit 0.853 degrees either side of the ball: angle becomes angle - 0.853
        // and angle0 is angle + 0.853.
        angle = 2f * angle - angle0;
        
        float slotsPerDegree = 1f / 3.6f;
        // Each probe rounds to its nearest slot and wraps with Mod. Example: a wall at 1.8 degrees
        // puts the ball at -1.8, and probes at -2.653 and -0.947 give -0.74 and -0.26 slots, which
        // round to -1 and 0, so i0 = 99 and i1 = 0.
        int i0 = Mod(Mathf.RoundToInt(angle * slotsPerDegree), fragments.Length);
        int i1 = Mod(Mathf.RoundToInt(angle0 * slotsPerDegree), fragments.Length);
        
        WallFragment fragment0 = fragments[i0];
        WallFragment fragment1 = fragments[i1];

        // Both probes in gaps means the ball passes through.
        if(fragment0 == null) {
            if(fragment1 == null) {
                return CollisionType.Hole;
            }

            // The ball is at a run's lower edge. The run is grown upward from i1 over
            // same-coloured slots, stopping at the gap at i0, and breaks with center equal to
            // left, so it flies as one piece.
            if(isGodMode || fragment1.GetColor() == Ball.GetSystemColor() || CanBreakOnFever()) {
                i0 = i1;
                i1++;
                
                WallFragment sameAsI1 = fragments[Mod(i1, fragments.Length)];
                while(sameAsI1 != null && sameAsI1.GetColor() == fragment1.GetColor()) {
                    i1++;
                    sameAsI1 = fragments[Mod(i1, fragments.Length)];
                }

                Explode(i0, i1, i0, perfect);
                
                return CollisionType.RightColor;
            } else {
                return CollisionType.WrongColor;
            }
        }
        
        if(fragment1 == null) {
            // Mirror case: the run is grown downward from i0, and i0++ steps back off the first
            // mismatching slot. center equals right, which is the original i0 + 1.
            if(isGodMode || fragment0.GetColor() == Ball.GetSystemColor() || CanBreakOnFever()) {
                i1 = i0 + 1;
                i0--;
                
                WallFragment sameAsI0 = fragments[Mod(i0, fragments.Length)];
                while(sameAsI0 != null && sameAsI0.GetColor() == fragment0.GetColor()) {
                    i0--;
                    sameAsI0 = fragments[Mod(i0, fragments.Length)];
                }

                i0++;
                Explode(i0, i1, i1, perfect);
                
                return CollisionType.RightColor;
            } else {
                return CollisionType.WrongColor;
            }
        }

        // Outside god mode both slots must match the ball's colour, unless fever (three or more
        // perfects in a row) on a spinning wall lets any colour break.
        if(!isGodMode) {
            if(fragment0.GetColor() != Ball.GetSystemColor()) {
                if(Neuron.GetCurrentRun().perfectsInARow < 3 || !spinning) {
                    return CollisionType.WrongColor;
                }
            } 
            
            if(fragment1.GetColor() != Ball.GetSystemColor()) {
                if(Neuron.GetCurrentRun().perfectsInARow < 3 || !spinning) {
                    return CollisionType.WrongColor;
                }
            }
        }

        // The run is grown both ways from the hit slot, matching fragment1's colour, up to the
        // whole ring. i0 ends inclusive and i1 ends exclusive.
        int center = i0;

        i0--;
        
        WallFragment sameAsI0_2 = fragments[Mod(i0, fragments.Length)];
        // The length test stops a ring of one colour from looping forever: at most 100 slots are
        // taken.
        while(i1 - i0 < fragments.Length && sameAsI0_2 != null && sameAsI0_2.GetColor() == fragment1.GetColor()) {
            i0--;
            sameAsI0_2 = fragments[Mod(i0, fragments.Length)];
        }
        
        // i0 steps back onto the last matching slot, and i1++ moves past i1's own slot, which is
        // already part of the run.
        i0++;
        i1++;

        WallFragment sameAsI1_2 = fragments[Mod(i1, fragments.Length)];
        while(i1 - i0 < fragments.Length && sameAsI1_2 != null && sameAsI1_2.GetColor() == fragment1.GetColor()) {
            i1++;
            sameAsI1_2 = fragments[Mod(i1, fragments.Length)];
        }

        Explode(i0, i1, center, perfect);
        
        return CollisionType.RightColor;
    }

    /// <summary>
    /// C# % keeps the sign of a, so negatives are shifted up: Mod(-1, 100) is 99. Run indices may
    /// go below 0 or past 99 and are wrapped here.
    /// </summary>
    private int Mod(int a, int b) {
        a %= b;
        return a < 0 ? a + b : a;
    }
    
    private static Transform GetPivot() {
        return pivots.IsEmpty() ? new GameObject().transform : pivots.Pop();
    }

    /// <summary>
    /// Breaks slots left to right - 1, wrapped; center is where the ball hit.
    /// </summary>
    private void Explode(int left, int right, int center, bool perfect) {
        // A chained wall takes its perfect from the current streak and leaves the streak alone.
        // Otherwise a perfect extends the streak and anything else resets it to 0.
        if(chained > 0) {
            perfect = Neuron.GetCurrentRun().perfectsInARow > 0;
        } else if(perfect) {
            Neuron.GetCurrentRun().perfectsInARow++;
        } else {
            Neuron.GetCurrentRun().perfectsInARow = 0;
        }
        
        int basePoints;
        // Points are 3, 2 or 1 for fever, a live streak, or none, times Level.Get(). For example,
        // a streak of 2 at level 4 scores 8 and shows PERFECT +8.
        if(Neuron.GetCurrentRun().perfectsInARow >= 3) {
            basePoints = 3;
        } else if(Neuron.GetCurrentRun().perfectsInARow > 0) {
            basePoints = 2;
        } else {
            basePoints = 1;
        }
        
        Neuron.GetCurrentRun().score += basePoints * Level.Get();
        
        PointsDisplay display = Recyclable<PointsDisplay>.Get();
        if(Neuron.GetCurrentRun().perfectsInARow >= 3) {
            display.SetText($"FEVER +{basePoints * Level.Get()}");
        } else if(Neuron.GetCurrentRun().perfectsInARow > 0) {
            display.SetText($"PERFECT +{basePoints * Level.Get()}");
        } else {
            display.SetText($"+{basePoints * Level.Get()}");
        }
        
        if(perfect) {
            Hit hit = Recyclable<Hit>.Get();
            
            hit.transform.position = new Vector3(0f, 0.75f, transform.position.z);
            GameCamera.Shake(0.007f, 40f, 0.02f);

            // At chain number 1 a perfect gets no vibration.
            if(chained > 1) {
                Device.Vibrate(Vibration.Heavy, false);
            } else if(chained == 0) {
                Device.Vibrate(Vibration.Success, false);
            }
        } else {
            GameCamera.Shake(0.005f, 40f, 0.02f);
            
            Device.Vibrate(Vibration.Heavy, false);
        }

        // The star is removed as soon as any part of the wall breaks.
        if(perfectStar != null) {
            perfectStar.Kill();
            perfectStar = null;
        }

        // A hit at either end of the run throws the whole run as one piece on a single pivot. It
        // goes sideways, toward +x when center equals right and toward -x when center equals left.
        if(center == right) {
            Transform targetPivot = GetPivot();
            // The pivot sits 0.75 along the mean up vector of the run's end fragments, measured
            // from the wall's centre, since every fragment has local position zero.
            Vector3 pivotUp = (fragments[Mod(left, fragments.Length)].transform.up + fragments[Mod(right - 1, fragments.Length)].transform.up) / 2f;
            
            targetPivot.position = pivotUp * 0.75f + fragments[Mod(left, fragments.Length)].transform.position;

            for(int i = 0; i < right - left; ++i) {
                fragments[Mod(left + i, fragments.Length)].transform.SetParent(targetPivot);
            }
            
            exploding = new []
            {
                new FragmentAnimation(targetPivot, new Vector3(720f * Random.value - 360f, 360f * Random.value, 0f), pivotUp + new Vector3(1f, 0f, 1f + Random.value)), 
            };
        } else if(center == left) {
            Transform targetPivot = GetPivot();
            Vector3 pivotUp = (fragments[Mod(left, fragments.Length)].transform.up + fragments[Mod(right - 1, fragments.Length)].transform.up) / 2f;
            
            targetPivot.position = pivotUp * 0.75f + fragments[Mod(left, fragments.Length)].transform.position;

            for(int i = 0; i < right - left; ++i) {
                fragments[Mod(left + i, fragments.Length)].transform.SetParent(targetPivot);
            }
            
            exploding = new [] { 
                new FragmentAnimation(targetPivot, new Vector3(720f * Random.value - 360f, -360f * Random.value, 0f), pivotUp + new Vector3(-1f, 0f, 1f + Random.value)) 
            };
        } else {
            // A hit inside the run splits it into four pieces at random cuts: mid between left and
            // center, and last between center and right. A cut at an end leaves that piece empty.
            // Example: left 10, center 20, right 30 and both random values 0.5 give mid 15 and
            // last 25, so the pieces are 10–14, 15–19, 20–24 and 25–29.
            int mid = left + Mathf.CeilToInt((center - left) * Random.value);
            int last = center + Mathf.FloorToInt((right - center) * Random.value);

            Transform pivotFirst = GetPivot();
            Vector3 pivotUpFirst = (fragments[Mod(left, fragments.Length)].transform.up + fragments[Mod(mid - 1, fragments.Length)].transform.up) / 2f;
            
            pivotFirst.position = pivotUpFirst * 0.75f + fragments[Mod(left, fragments.Length)].transform.position;
            
            for(int i = 0; i < mid - left; ++i) {
                fragments[Mod(left + i, fragments.Length)].transform.SetParent(pivotFirst);
            }

            Transform pivotSecond = GetPivot();
            Vector3 pivotUpSecond = (fragments[Mod(mid, fragments.Length)].transform.up + fragments[Mod(center - 1, fragments.Length)].transform.up) / 2f;
            
            pivotSecond.position = pivotUpSecond * 0.75f + fragments[Mod(left, fragments.Length)].transform.position;
            
            for(int i = 0; i < center - mid; ++i) {
                fragments[Mod(mid + i, fragments.Length)].transform.SetParent(pivotSecond);
            }

            Transform pivotThird = GetPivot();
            Vector3 pivotUpThird = (fragments[Mod(center, fragments.Length)].transform.up + fragments[Mod(last - 1, fragments.Length)].transform.up) / 2f;
            
            pivotThird.position = pivotUpThird * 0.75f + fragments[Mod(left, fragments.Length)].transform.position;
            
            for(int i = 0; i < last - center; ++i) {
                fragments[Mod(center + i, fragments.Length)].transform.SetParent(pivotThird);
            }

            Transform pivotFourth = GetPivot();
            Vector3 pivotUpFourth = (fragments[Mod(last, fragments.Length)].transform.up + fragments[Mod(right - 1, fragments.Length)].transform.up) / 2f;
            
            pivotFourth.position = pivotUpFourth * 0.75f + fragments[Mod(left, fragments.Length)].transform.position;
            
            for(int i = 0; i < right - last; ++i) {
                fragments[Mod(last + i, fragments.Length)].transform.SetParent(pivotFourth);
            }

            // Outer pieces fly further sideways (±2), inner ones further along z, and each spins
            // at random rates.
            exploding = new []
            {
                new FragmentAnimation(pivotFirst,  new Vector3(-180f * Random.value - 90f, 180f * Random.value + 90f, 0f), pivotUpFirst + new Vector3(2f, 0f, 1f + Random.value)), 
                new FragmentAnimation(pivotSecond, new Vector3(-360f * Random.value - 180f, 360f * Random.value + 180f, 0f), pivotUpSecond + new Vector3(1f, 0f, 3f + 2f * Random.value)), 
                new FragmentAnimation(pivotThird,  new Vector3(-360f * Random.value - 180f, -360f * Random.value - 180f, 0f), pivotUpThird + new Vector3(-1f, 0f, 3f + 2f * Random.value)), 
                new FragmentAnimation(pivotFourth, new Vector3(-180f * Random.value - 90f, -180f * Random.value - 90f, 0f), pivotUpFourth + new Vector3(-2f, 0f, 1f + Random.value))
            };
        }
        
        // Enabling the wall lets Update run the animations until OnDisabled ends them.
        enabled = true;
    }
    
    /// <summary>
    /// Disables the wall and returns each pivot to the pool; does nothing when no break is running.
    /// </summary>
    private void EndExplode() {
        if(exploding == null) {
            return;
        }
        
        enabled = false;

        foreach(var animation in exploding) {
            animation.End();
        }

        exploding = null;
    }

    private void Update() {
        if(exploding != null) {
            foreach(var animation in exploding) {
                animation.Update();
            }
        }
    }

    /// <summary>
    /// Fever on a spinning wall lets the ball break any colour.
    /// </summary>
    private bool CanBreakOnFever() {
        return Neuron.GetCurrentRun().perfectsInARow >= 3 && spinning;
    }
}

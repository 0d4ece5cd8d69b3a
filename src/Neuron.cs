using UnityEngine;

/// <summary>
/// The game's brain: it holds the current run, turns the ball's colour, builds the level, runs the
/// ball through it and answers the continue prompt.
/// </summary>
public sealed class Neuron : MonoBehaviour, ContinueWapper.IContinueListener {
    public sealed class Run {
        public int score;
        public int perfectsInARow;
    }

    private static Run currentRun = new Run();

    private Wall[] walls;
    private int next;
    private float z;
    private bool running;
    private bool godMode;

    public static Run GetCurrentRun() {
        return currentRun;
    }

    public static void ColorChanged(Color color) {
        Ball.systemColor = color;
    }

    /// <summary>
    /// Again and again: a colour bump, a still ring with its perfect star, a ring chained to it and
    /// a spinning ring, all of the bump's colour.
    /// </summary>
    private void Start() {
        currentRun = new Run();
        BaseDataPerfs.Instance.setLastPlayTime();

        walls = new Wall[Parameters.WALL_COUNT];
        Color dominant = Parameters.COLORS[0];
        float angle = 0f;
        for(int i = 0; i < walls.Length; ++i) {
            Wall wall = Recyclable<Wall>.Get();
            wall.SetZ((i + 1) * Parameters.WALL_DISTANCE);
            // Populate shuffles the colours it is given.
            Color[] palette = (Color[])Parameters.COLORS.Clone();

            if(i % 4 == 0) {
                dominant = palette[Random.Range(0, palette.Length)];
                wall.Populate(null, dominant, false, false);
            } else if(i % 4 == 1) {
                angle = wall.Populate(palette, dominant, false, false);
            } else if(i % 4 == 2) {
                // Turned so that its dominant span sits where the previous ring's does.
                float own = wall.Populate(palette, dominant, false, true);
                wall.Chain(angle - own + wall.transform.eulerAngles.z, 1);
            } else {
                wall.Populate(palette, dominant, true, false);
            }

            walls[i] = wall;
        }

        running = true;
    }

    private void Update() {
        if(!running) {
            return;
        }

        z += Parameters.BALL_SPEED * Time.deltaTime;
        Wall.CollisionType collision = walls[next].Collides(z, godMode);
        if(collision == Wall.CollisionType.WrongColor) {
            running = false;
            ContinueWapper.Instance.show(this);
        } else if(collision != Wall.CollisionType.NotThereYet) {
            godMode = false;
            next++;
            if(next == walls.Length) {
                BaseDataPerfs.Instance.setCurLevel(BaseDataPerfs.Instance.getCurLevel() + 1);
                EndRun();
            }
        }
    }

    /// <summary>
    /// The ball runs on in god mode, so it breaks the wall it hit.
    /// </summary>
    public void onResumeBtn() {
        godMode = true;
        running = true;
    }

    public void onNoResumeBtn() {
        EndRun();
    }

    public void onTimeOut() {
        EndRun();
    }

    private void EndRun() {
        Wall.KillAll();
        enabled = false;
    }
}

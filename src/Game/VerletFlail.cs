/*
 * Animates a flail's chain and ball with a Verlet particle simulation. On the first frame with
 * nonzero time, it builds a row of particles for each chain, running from the handle pivot to a
 * ball, and instantiates a link mesh for each link plus a ball mesh. Each simulated frame sets
 * gravity, integrates positions with damping and a speed cap, then repeatedly relaxes the distance
 * constraints, pins the first particle to the handle and keeps balls of different chains apart.
 * Apply then places and orients every mesh from the particle positions, and it also runs on frames
 * with no simulation.
 */
using UnityEngine;
using Onyx;

namespace Game
{
    public class VerletFlail : OnyxBehavior
    {
        /// <summary>
        /// Shared by every flail. It acts as an acceleration along world up, the same for every
        /// particle whatever its inverse mass.
        /// </summary>
        public static float ms_gravity = -10.0f;

        /// <summary>
        /// Number of link meshes per chain; each chain gets ChainLength + 2 particles: the handle,
        /// one per link, and the ball.
        /// </summary>
        public int ChainLength = 3;
        /// <summary>
        /// All chains start from the same handle pivot and are separated only by the ball
        /// push-apart step.
        /// </summary>
        public int NumberOfChains = 1;
        public GameObject ChainPart;
        public Transform ChainPivotTop;
        public Transform ChainPivotBottom;
        public GameObject Ball;
        /// <summary>
        /// Ball radius used for separation: ball particles of different chains are pushed to at
        /// least 2 * BallSize apart.
        /// </summary>
        public float BallSize = 0.04f;
        public Transform HandlePivot;
        public Transform BallPivot;

        /// <summary>
        /// Set once by Setup; Apply does nothing until it is true.
        /// </summary>
        private bool m_setup = false;

        private Chain[] m_chains;

        /// <summary>
        /// Fraction of the previous step's displacement kept each step, so 0.95 removes 5% of the
        /// implied velocity per frame.
        /// </summary>
        private float m_dampFactor = 0.95f;
        /// <summary>
        /// Constraint relaxation passes per frame, shared by all flails; more passes hold links
        /// closer to their rest lengths but cost more.
        /// </summary>
        public static int ITERATION_COUNT = 100;

        protected override void OnyxUpdate()
        {
            // Check to see if we should use our own custom game delta time
            if (Paperdoll.IsObjectPaperdoll(this.gameObject) == true)
            {
                // Unscaled time keeps a paperdoll flail moving when Time.timeScale is zero, where
                // scaled deltaTime would be zero and the simulation would be skipped.
                UpdateInternal(Time.unscaledDeltaTime);
            }
            else
            {
                UpdateInternal(Time.deltaTime);
            }
        }

        void UpdateInternal(float dt)
        {
            // If delta time is very large (ex tabbed out, breakpoint, PC sleep, etc.), clamp it to prevent memory overflow which can occur due to excessive iterations below.
            if(dt > (1.0f / 50.0f)) // If FPS is lower than 50, start slowing down the game
            {
                // E.g. a 0.1 second frame is simulated as 0.02 seconds, so below 50 FPS the flail
                // moves slower than real time.
                dt = (1.0f / 50.0f);
            }
            // A zero step, such as a paused game with scaled time, skips setup and simulation, but
            // Apply still reapplies the last positions once setup has run.
            if (dt != 0.0f)
            {
                Setup();
                AccumulateForces(dt);
                ProcessVerlet(dt);
                SatisfyConstraints();
            }
            Apply();
        }

        public void Setup()
        {
            if(m_setup == true)
            {
                return;
            }

            m_setup = true;

            // Runs only once, so later changes to NumberOfChains or ChainLength are not picked up;
            // every loop below relies on m_chains having NumberOfChains entries.
            m_chains = new Chain[NumberOfChains];
            for (int i = 0; i < NumberOfChains; i++) {
                m_chains [i] = new Chain ();
                // Temporary empty transforms that mark start positions: index 0 is the handle, 1
                // to ChainLength are the links, and ChainLength + 1 is the ball.
                Transform[] chainFills = new Transform[ChainLength + 2];
                m_chains [i].m_meshChain = new Transform[ChainLength + 2];
                m_chains [i].m_meshChain [0] = HandlePivot;
                chainFills [0] = HandlePivot;

                // Generate our chain fills
                Vector3 chainDiff = ChainPivotBottom.localPosition - ChainPivotTop.localPosition;

                // Each marker sits one chainDiff beyond the previous one. E.g. pivots at local
                // (0,0,0) and (0,-0.1,0) place the markers 0.1 apart straight down, with the
                // offset applied on world axes.
                for (int j = 1; j < ChainLength + 1; j++) {
                    GameObject startPoint = new GameObject ();
                    startPoint.transform.position = chainFills [j - 1].position + chainDiff;
                    startPoint.transform.parent = chainFills [j - 1];
                    startPoint.name = "Chain Link " + j;
                    chainFills [j] = startPoint.transform;

                    // Link j's mesh starts at the previous marker and is parented to the previous
                    // mesh, so the meshes form a nested hierarchy under the handle.
                    GameObject chainMesh = GameObject.Instantiate (ChainPart);
                    chainMesh.SetActive (true);
                    chainMesh.transform.position = chainFills [j - 1].position;
                    chainMesh.transform.parent = m_chains [i].m_meshChain [j - 1].transform;
                    // Every second link is rolled 90 degrees around its forward axis so that
                    // neighbouring links alternate; Apply repeats this roll after each
                    // re-orientation.
                    if (j % 2 == 0) {
                        chainMesh.transform.Rotate (Vector3.forward, 90.0f);
                    }
                    m_chains [i].m_meshChain [j] = chainMesh.transform;
                }
                GameObject ballStartPoint = new GameObject ();
                ballStartPoint.transform.position = chainFills [ChainLength].position + chainDiff;
                ballStartPoint.transform.parent = chainFills [ChainLength];
                ballStartPoint.name = "Ball";
                chainFills [ChainLength + 1] = ballStartPoint.transform;

                GameObject ballMesh = GameObject.Instantiate (Ball);
                ballMesh.SetActive (true);
                // Like each link mesh, the ball mesh starts at the previous marker; Apply later
                // keeps mesh i at particle i - 1.
                ballMesh.transform.position = chainFills [ChainLength].position;
                ballMesh.transform.parent = m_chains [i].m_meshChain [ChainLength].transform;
                m_chains [i].m_meshChain [ChainLength + 1] = ballMesh.transform;

                // Start things off by setting the particles to the pivot positions
                m_chains [i].m_particles = new VerletParticle[m_chains [i].m_meshChain.Length];
                for (int j = 0; j < m_chains [i].m_particles.Length; j++) {
                    m_chains [i].m_particles [j] = new VerletParticle ();
                    m_chains [i].m_particles [j].m_currentPosition = chainFills [j].position;
                    m_chains [i].m_particles [j].m_previousPosition = m_chains [i].m_particles [j].m_currentPosition;
                    m_chains [i].m_particles [j].m_force = Vector3.zero;
                    if (j > 0) {
                        m_chains [i].m_particles [j].m_constraint.m_otherParticleIndex = j - 1;
                        // The rest length is the spacing at setup time, so each link keeps the
                        // length of chainDiff.
                        m_chains [i].m_particles [j].m_constraint.m_restLength = (m_chains [i].m_particles [j].m_currentPosition - m_chains [i].m_particles [j - 1].m_currentPosition).magnitude;
                        m_chains [i].m_particles [j].m_inverseMass = 1.0f;
                    } else {
                        m_chains [i].m_particles [j].m_inverseMass = 0.0f; // First particle is fixed so it doesn't move
                    }
                }
                // The ball particle gets inverse mass 0.1, so in its constraint it moves a tenth
                // as much as a neighbour with inverse mass 1.
                m_chains [i].m_particles [m_chains [i].m_particles.Length - 1].m_inverseMass = 0.1f;

                // Destroying the first link marker also removes the markers nested under it, which
                // were needed only for the starting positions.
                DestroyObject (chainFills [1].gameObject);
            }
        }

        private void AccumulateForces(float dT)
        {
            // All particles experience gravity force, add it to the mix first.
            Vector3 gravityForce = Vector3.up * ms_gravity;
            for (int i = 0; i < NumberOfChains; i++) {
                for (int j = 0; j < m_chains [i].m_particles.Length; j++) {
                    // Forces are overwritten rather than summed, so each frame starts from gravity
                    // alone.
                    m_chains [i].m_particles [j].m_force = gravityForce;
                }
            }
        }

        private void ProcessVerlet(float dT)
        {
            float dTSqrd = dT * dT; // used in the calculations
            for(int a = 0; a < NumberOfChains; a++)
            {
                for (int i = 0; i < m_chains[a].m_particles.Length; i++)
                {
                    // Verlet integration formula
                    Vector3 oldPosition = m_chains[a].m_particles[i].m_currentPosition;
                    // Velocity is implied by the last displacement: next = current + 0.95 *
                    // (current - previous) + force * dT².
                    Vector3 velocity = m_chains[a].m_particles[i].m_currentPosition - m_chains[a].m_particles[i].m_previousPosition;
                    oldPosition += m_dampFactor * velocity;
                    oldPosition += m_chains[a].m_particles[i].m_force * dTSqrd;
                    m_chains[a].m_particles[i].m_previousPosition = m_chains[a].m_particles[i].m_currentPosition;


                    // Limit the magnitude of movement



                    var moveVector = oldPosition - m_chains[a].m_particles[i].m_previousPosition;
                    // Caps speed at 15 units per second; e.g. at dT = 0.02 a step longer than 0.3
                    // is cut to 0.3 along the same direction, and a zero step stays zero.
                    var speed = Mathf.Min(15f, moveVector.magnitude / dT);
                    moveVector = moveVector.normalized * (speed * dT);
                    
                    m_chains[a].m_particles[i].m_currentPosition = m_chains[a].m_particles[i].m_previousPosition + moveVector;
                }
            }
        }

        private void SatisfyConstraints()
        {
            // Each pass walks the links from handle to ball, then re-pins the handle, then
            // separates the balls, so the pinned handle and the ball separation win over the link
            // corrections of that pass.
            for(int iteration = 0; iteration < ITERATION_COUNT; iteration++)
			{
                for (int a = 0; a < NumberOfChains; a++)
                {
                    for (int i = 1; i < m_chains[a].m_particles.Length; i++)
                    {
                        // Satisfy particle contraint
                        Vector3 constraintAxis = m_chains[a].m_particles[i].m_currentPosition - m_chains[a].m_particles[m_chains[a].m_particles[i].m_constraint.m_otherParticleIndex].m_currentPosition;
                        float distance = constraintAxis.magnitude;
                        // Splits the correction by inverse mass and halves it each pass. E.g. two
                        // free particles 0.2 apart with rest length 0.1 each move 0.025 toward
                        // each other, leaving 0.15, and the remaining gap shrinks over later
                        // passes.
                        float diff = (distance - m_chains[a].m_particles[i].m_constraint.m_restLength) / (distance * (m_chains[a].m_particles[i].m_inverseMass + m_chains[a].m_particles[m_chains[a].m_particles[i].m_constraint.m_otherParticleIndex].m_inverseMass));
                        constraintAxis *= (0.5f) * diff;

                        m_chains[a].m_particles[i].m_currentPosition = m_chains[a].m_particles[i].m_currentPosition - constraintAxis * m_chains[a].m_particles[i].m_inverseMass;
                        m_chains[a].m_particles[m_chains[a].m_particles[i].m_constraint.m_otherParticleIndex].m_currentPosition = m_chains[a].m_particles[m_chains[a].m_particles[i].m_constraint.m_otherParticleIndex].m_currentPosition + constraintAxis * m_chains[a].m_particles[m_chains[a].m_particles[i].m_constraint.m_otherParticleIndex].m_inverseMass;
                    }

                    // Set the first particle in the chain to be at the same position as the attachment point
                    m_chains[a].m_particles[0].m_currentPosition = m_chains[a].m_meshChain[0].position;


                    // If there's more than 1 ball, don't allow them to collide with each other
                    for (int i = 0; i < NumberOfChains; i++)
                    {
                        if(i == a)
                        {
                            continue;
                        }
                        var ballCenter = m_chains[a].m_particles[m_chains[a].m_particles.Length - 1].m_currentPosition;
                        var otherBallCenter = m_chains[i].m_particles[m_chains[i].m_particles.Length - 1].m_currentPosition;
                        Vector3 sqrDist = new Vector3(ballCenter.x - otherBallCenter.x, ballCenter.y - otherBallCenter.y, ballCenter.z - otherBallCenter.z);
                        float radii = BallSize * 2.0f;
                        // When two balls are closer than 2 * BallSize, this chain's ball is moved
                        // to exactly that distance from the other along the line between them; the
                        // other ball stays put in this step.
                        if (sqrDist.sqrMagnitude < radii * radii)
                        {
                            m_chains[a].m_particles[m_chains[a].m_particles.Length - 1].m_currentPosition = otherBallCenter + (sqrDist.normalized * radii);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Meshes are placed from the particles alone, so any offsets from their nesting are
        /// overwritten each frame.
        /// </summary>
        private void Apply()
        {
            if(m_setup == false)
            {
                return;
            }
            for (int a = 0; a < NumberOfChains; a++)
            {
                // Update the positions and rotations of the intermediary chain modules
                for (int i = 1; i < m_chains[a].m_particles.Length; i++)
                {
                    // Mesh i sits at particle i - 1 and faces particle i, using the handle's
                    // forward axis as the up hint.
                    Vector3 chainDir = (m_chains[a].m_particles[i - 1].m_currentPosition - m_chains[a].m_particles[i].m_currentPosition).normalized;
                    m_chains[a].m_meshChain[i].position = m_chains[a].m_particles[i - 1].m_currentPosition;
                    m_chains[a].m_meshChain[i].rotation = Quaternion.LookRotation(-chainDir, HandlePivot.forward);
                    if (i % 2 == 0)
                    {
                        m_chains[a].m_meshChain[i].transform.Rotate(Vector3.forward, 90.0f);
                    }
                }
            }
        }

        // Helper classes
        private class VerletParticle
        {
            public Vector3 m_currentPosition;
            public Vector3 m_previousPosition;
            public Vector3 m_force;
            /// <summary>
            /// Constraint corrections scale by this value, so zero pins a particle and larger
            /// values let it move more.
            /// </summary>
            public float m_inverseMass;
            /// <summary>
            /// Links this particle to the one before it; the handle particle's constraint is left
            /// unused.
            /// </summary>
            public VerletParticleConstraint m_constraint = new VerletParticleConstraint();
        }

        private class VerletParticleConstraint
        {
            public float m_restLength;
            public int m_otherParticleIndex;
        }

        private class Chain
        {
            /// <summary>
            /// Index 0 is the handle pivot itself; the rest are the instantiated link meshes, with
            /// the ball mesh last.
            /// </summary>
            public Transform[] m_meshChain;
            public VerletParticle[] m_particles;
        }

        // Editor utilities

        private void RenderSimulation()
        {
            RenderParticles();
            RenderContraints();
        }

        private void RenderParticles()
        {
            Gizmos.color = Color.black;
            Vector3 cubeSize = new Vector3(0.04f, 0.04f, 0.04f);
            for (int a = 0; a < NumberOfChains; a++)
            {
                for (int i = 0; i < m_chains[a].m_particles.Length; i++)
                {
                    Gizmos.DrawCube(m_chains[a].m_particles[i].m_currentPosition, cubeSize);
                }
            }
        }

        private void RenderContraints()
        {
            Gizmos.color = Color.red;
            for(int a = 0; a < NumberOfChains; a++)
            {
                for (int i = 1; i < m_chains[a].m_particles.Length; i++)
                {
                    Gizmos.DrawLine(m_chains[a].m_particles[i].m_currentPosition, m_chains[a].m_particles[m_chains[a].m_particles[i].m_constraint.m_otherParticleIndex].m_currentPosition);
                }
                // A wire sphere of radius 0.04 marks the last particle of each chain, the ball.
                Gizmos.DrawWireSphere(m_chains[a].m_particles[m_chains[a].m_particles.Length - 1].m_currentPosition, 0.04f);
            }
        }
    }
}

using System.Collections.Generic;
using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace BiomesJungle
{
    // Componente simples que os poleiros carregam para marcar ocupação na ZDO.
    [DisallowMultipleComponent]
    public class BirdPerchPoint : MonoBehaviour
    {
        /// <summary>
        /// This is the registry of enabled perches. A perch is added in OnEnable and removed in
        /// OnDisable.
        /// </summary>
        public static readonly List<BirdPerchPoint> AllPerches = new List<BirdPerchPoint>();
        private ZNetView m_nview;
        private string   m_zdoKey;

        public bool IsOccupied
        {
            get
            {
                // Without a valid network view a perch always reads as free.
                if (m_nview == null || !m_nview.IsValid()) return false;
                return m_nview.GetZDO().GetBool(m_zdoKey, false);
            }
        }

        public void Occupy()
        {
            if (m_nview != null && m_nview.IsValid())
            {
                // Ownership is claimed before writing so that this client's change to the ZDO is
                // the one that syncs.
                if (!m_nview.IsOwner()) m_nview.ClaimOwnership();
                m_nview.GetZDO().Set(m_zdoKey, true);
            }
        }

        public void Release()
        {
            if (m_nview != null && m_nview.IsValid())
            {
                if (!m_nview.IsOwner()) m_nview.ClaimOwnership();
                m_nview.GetZDO().Set(m_zdoKey, false);
            }
        }

        private void Awake()
        {
            m_nview = GetComponentInParent<ZNetView>();
            // The key comes from the object name. Perches under the same network view with the
            // same name would share one flag.
            m_zdoKey = "perch_" + gameObject.name;
        }

        private void OnEnable() => AllPerches.Add(this);
        private void OnDisable() => AllPerches.Remove(this);
    }

    // ============================================================
    // Comportamento de voo dos pássaros da Selva Saga
    // ============================================================
    [DisallowMultipleComponent]
    public class SagaBirdAI : MonoBehaviour
    {
        private enum BirdState
        {
            Flying,          // voo livre
            FlyingToPerch,   // indo pousar no poleiro mais próximo
            Perched          // empoleirado
        }

        private BirdState  m_state = BirdState.Flying;
        private ZNetView   m_nview;
        private ZSyncAnimation m_anim;

        // Posição de origem onde o pássaro spawnou
        private Vector3    m_spawnPoint;

        // Waypoint atual do voo livre
        private Vector3    m_waypoint;
        private float      m_wpTimer;
        private float      m_wpDuration;

        // Tempo total voando antes de tentar pousar
        private float      m_flyTimer;
        private float      m_flyDuration;

        // Tempo empoleirado antes de decolar
        private float      m_landedTimer;
        private float      m_landDuration;

        // Poleiro de destino
        private BirdPerchPoint m_currentPerch;
        private float          m_perchApproachTimer;

        // Offset de ruído que decide quando a ave plana
        private float      m_noiseOffset;

        // --- Controle de Sons ---
        private float m_soundTimer;
        private float m_currentSoundInterval;

        // --- Cache de StringHash do ZSyncAnimation ---
        private static readonly int s_flying      = ZSyncAnimation.GetHash("flying");
        private static readonly int s_forwardSpeed = ZSyncAnimation.GetHash("forward_speed");
        private static readonly int s_turnSpeed    = ZSyncAnimation.GetHash("turn_speed");
        private static readonly int s_isPerched    = ZSyncAnimation.GetHash("is_perched");
        private static readonly int s_flyLand      = ZSyncAnimation.GetHash("fly_land");
        private static readonly int s_flyTakeoff   = ZSyncAnimation.GetHash("fly_takeoff");

        // ---- Configuração expostas no Inspector por instância ----
        [Header("Voo")]
        public float m_flySpeed     = 6f;
        [Tooltip("Velocidade do Glide no Blend Tree")]
        public float m_glideSpeed = 4f;
        [Tooltip("Quão forte o vento precisa ser para ele planar (0.0 a 1.0)")]
        public float m_windThreshold = 0.6f;
        private float m_targetSpeed = 6f;
        private float m_currentSpeed = 6f;
        public float m_turnRate     = 60f; // graus/s
        public float m_flyRange     = 50f; // raio de exploração a partir do ponto de origem
        public float m_minAlt       = 6f;  // altitude mínima acima do terreno
        public float m_maxAlt       = 15f; // altitude máxima acima do terreno

        [Header("Tempo de Voo")]
        public float m_flyDurationMin = 20f;
        public float m_flyDurationMax = 40f;
        public float m_wpDurationMin  = 6f;
        public float m_wpDurationMax  = 12f;

        [Header("Pouso")]
        public float m_landChance       = 1f;   // 100%
        public float m_landDurationMin  = 30f;
        public float m_landDurationMax  = 60f;
        public float m_perchSearchRange = 50f;

        [Header("Susto")]
        public float m_fleeDistance = 10f;

        [Header("Ciclo Diário (Dia/Noite)")]
        [Tooltip("Se marcado, o pássaro é noturno (dorme de dia, voa/canta à noite).")]
        public bool m_isNocturnal = false;
        [Tooltip("Se marcado, ele procura um poleiro para dormir durante seu descanso.")]
        public bool m_sleepDuringRest = true;
        [Tooltip("Se marcado, ele fica calado durante seu descanso.")]
        public bool m_quietDuringRest = true;

        [Header("Sons (Idle)")]
        [Tooltip("Arraste os prefabs de som aqui")]
        public EffectList m_randomSounds = new EffectList();
        public float m_soundIntervalMin = 15f;
        public float m_soundIntervalMax = 30f;
        [Range(0f, 1f)]
        public float m_soundChance = 0.25f;

        void Awake()
        {
            m_nview = GetComponent<ZNetView>();
            m_anim  = GetComponentInChildren<ZSyncAnimation>();

            // Without a ZDO the bird cannot sync, so the component turns itself off.
            if (m_nview.GetZDO() == null) { enabled = false; return; }

            // The spawn point is stored in the ZDO, so a reloaded bird, or one that has passed to
            // another owner, keeps the same home area. Only the owner writes it.
            m_spawnPoint = m_nview.GetZDO().GetVec3(ZDOVars.s_spawnPoint, transform.position);
            if (m_nview.IsOwner())
                m_nview.GetZDO().Set(ZDOVars.s_spawnPoint, m_spawnPoint);

            m_flyDuration = Random.Range(m_flyDurationMin, m_flyDurationMax);
            m_wpDuration  = Random.Range(m_wpDurationMin,  m_wpDurationMax);
            m_noiseOffset = Random.Range(0f, 1000f);

            m_currentSoundInterval = Random.Range(m_soundIntervalMin, m_soundIntervalMax);

            PickNewWaypoint();
        }

        void OnDestroy()
        {
            // Libera o poleiro se estava pousado/indo pousar
            if (m_currentPerch != null)
            {
                m_currentPerch.Release();
                m_currentPerch = null;
            }
        }

        // ============================================================
        // UPDATE CONTÍNUO (Sons)
        // ============================================================
        void Update()
        {
            if (m_nview == null || !m_nview.IsValid()) return;
            UpdateSounds(Time.deltaTime);
        }

        // ============================================================
        // COMPORTAMENTO FIXO (Voo e Pouso — independe do framerate)
        // ============================================================
        void FixedUpdate()
        {
            // Only the owner simulates flight. Other clients see the bird through network sync.
            if (!m_nview.IsValid()) return;

            // Comportamento de voo roda APENAS no dono do pássaro
            if (!m_nview.IsOwner()) return;

            // Se perching → levanta voo se player chega perto
            if (m_state == BirdState.Perched && PlayerNearby())
            {
                Takeoff();
                return;
            }

            float dt = Time.fixedDeltaTime;

            if (m_state == BirdState.Flying)
                UpdateFlying(dt);
            else if (m_state == BirdState.FlyingToPerch)
                UpdateFlyingToPerch(dt);
            else // Perched
                UpdatePerched(dt);
        }

        // ---- Voo livre ----
        private void UpdateFlying(float dt)
        {
            m_wpTimer  += dt;
            m_flyTimer += dt;

            // Novo waypoint quando o timer de waypoint acaba
            if (m_wpTimer >= m_wpDuration)
            {
                // Lógica de descanso diurno/noturno
                bool shouldSleep = m_sleepDuringRest && IsRestingPeriod();
                // The rest period overrides the flight timer, and the landing attempt is then
                // forced.
                if (shouldSleep || m_flyTimer >= m_flyDuration)
                    TryLand(shouldSleep);
                else
                    PickNewWaypoint();
            }
            else
            {
                MoveTowardsWaypoint(dt);
            }
        }

        private void MoveTowardsWaypoint(float dt)
        {
            // --- Direção crua até o waypoint ---
            Vector3 dirToWp = (m_waypoint - transform.position).normalized;

            // Ângulo horizontal até o waypoint
            float signedAngle = Vector3.SignedAngle(transform.forward, dirToWp, Vector3.up);

            // Gira em direção ao waypoint respeitando a taxa de giro
            Vector3 newForward  = Vector3.RotateTowards(transform.forward, dirToWp, m_turnRate * Mathf.Deg2Rad * dt, 1f);

            // Acha o eixo direito: trava a rotação lateral
            Vector3 right          = Vector3.Cross(newForward, Vector3.up);
            // A turn of 45° or more gives full bank. At 22.5° the value is 0.5, so the up vector
            // tilts by a quarter of the right axis.
            float lateralAmount    = Mathf.Clamp(signedAngle / 45f, -1f, 1f);

            // O 'banking' é o quanto a asa esquerda inclina ao virar à direita!
            Vector3 bankingUpVector = (Vector3.up - right * lateralAmount * 0.5f);

            transform.rotation = Quaternion.LookRotation(newForward, bankingUpVector.normalized);

            // Ruído suave decide quando a ave plana com o vento
            float wind = Mathf.PerlinNoise(Time.time * 0.4f, m_noiseOffset);
            // The Perlin noise lies roughly between 0 and 1. The bird glides while it is above the
            // threshold, 0.6 by default.
            if (wind > m_windThreshold)
                m_targetSpeed = m_glideSpeed;
            else
                m_targetSpeed = m_flySpeed;
            // Speed eases toward the target. At a fixed step of 0.02 s, about 4% of the gap closes
            // per step.
            m_currentSpeed = Mathf.Lerp(m_currentSpeed, m_targetSpeed, 2f * dt);

            transform.position += transform.forward * m_currentSpeed * dt;

            // --- Animação ---
            if (m_anim != null)
            {
                m_anim.SetBool(s_flying, true);
                m_anim.SetFloat(s_forwardSpeed, m_currentSpeed);
                m_anim.SetFloat(s_turnSpeed, signedAngle * 0.1f);
            }
        }

        private void PickNewWaypoint()
        {
            m_wpTimer    = 0f;
            m_wpDuration = Random.Range(m_wpDurationMin, m_wpDurationMax);

            // Waypoints stay within m_flyRange of the spawn point, not of the bird's current
            // position.
            Vector2 flat   = Random.insideUnitCircle * m_flyRange;
            Vector3 target = m_spawnPoint + new Vector3(flat.x, 0f, flat.y);

            if (ZoneSystem.instance.GetSolidHeight(target, out float groundH, 1000))
            {
                // Ground is floored at 32, which keeps the bird above that height over low ground.
                // If no solid height is found, the target keeps the spawn point's height.
                if (groundH < 32f) groundH = 32f;
                target.y = groundH + Random.Range(m_minAlt, m_maxAlt);
            }

            m_waypoint = target;
        }

        // ---- Chance de pousar ou ser forçado a dormir ----
        private void TryLand(bool forceSleep = false)
        {
            // A forced sleep always tries to land. Otherwise the roll uses m_landChance, where 1
            // means always.
            float chance = forceSleep ? 1f : m_landChance;
            if (Random.value <= chance)
            {
                var perch = FindNearestPerch();
                if (perch != null)
                {
                    m_currentPerch = perch;
                    // The perch is marked occupied when chosen, so other birds skip it while this
                    // one flies in.
                    m_currentPerch.Occupy();
                    m_waypoint     = perch.transform.position;
                    m_wpTimer      = 0f;
                    m_state        = BirdState.FlyingToPerch;
                    m_perchApproachTimer = 0f;
                    return;
                }
            }
            // Adia o pouso
            m_flyTimer    = 0f;
            m_flyDuration = Random.Range(m_flyDurationMin, m_flyDurationMax);
            PickNewWaypoint();
        }

        // ---- Voo em direção ao poleiro ----
        private void UpdateFlyingToPerch(float dt)
        {
            m_perchApproachTimer += dt;

            // Timeout de segurança — se demorar demais, cancela e volta a voar
            if (m_perchApproachTimer > 8f + m_perchSearchRange / m_flySpeed)
            {
                if (m_currentPerch != null) m_currentPerch.Release();
                m_currentPerch = null;
                m_flyTimer     = 0f;
                m_state        = BirdState.Flying;
                PickNewWaypoint();
                return;
            }

            if (m_currentPerch == null)
            {
                m_state = BirdState.Flying;
                PickNewWaypoint();
                return;
            }

            // Target sempre é o poleiro real — nunca waypoint congelado
            Vector3 targetPos = m_currentPerch.transform.position;
            float dist        = Vector3.Distance(transform.position, targetPos);

            float approachSpeed = m_flySpeed;
            // Inside 5 m, speed scales with distance: at 2.5 m the bird flies at half speed.
            if (dist < 5f)
                approachSpeed *= Mathf.Clamp01(dist / 5f);

            
            Vector3 dir = (targetPos - transform.position).normalized;
            float signedAngle = Vector3.SignedAngle(transform.forward, dir, Vector3.up);
            Vector3 newForward = Vector3.RotateTowards(transform.forward, dir, m_turnRate * Mathf.Deg2Rad * dt, 1f);
            
            // Para aterrissagem, deixamos a rotação apontando reto pra baixo/pro destino (o vetor Forward completo)
            transform.rotation = Quaternion.LookRotation(newForward, Vector3.up);
            
            // Para a reta final (freio), passamos a mirar direto no XYZ do poleiro para alinhar perfeitamente as patinhas!
            Vector3 finalDir = transform.forward;
            // Inside 3 m the bird moves straight at the perch, ignoring its turn rate, so it
            // cannot circle the perch.
            if (dist < 3.0f)
            {
                finalDir = (targetPos - transform.position).normalized;
            }
            
            transform.position += finalDir * approachSpeed * dt;

            // Aterrissagem
            if (dist < 0.3f)
            {
                // The bird snaps exactly onto the perch's position and rotation.
                transform.position = targetPos;
                transform.rotation = m_currentPerch.transform.rotation;

                m_landedTimer = 0f;

                m_landDuration = Random.Range(m_landDurationMin, m_landDurationMax);
                m_state        = BirdState.Perched;

                if (m_anim != null)
                {
                    m_anim.SetBool(s_flying, false);
                    m_anim.SetFloat(s_forwardSpeed, 0f);
                    m_anim.SetFloat(s_turnSpeed, 0f);
                    m_anim.SetTrigger("fly_land");
                    m_anim.SetBool(s_isPerched, true);
                }
            }
        }

        // ---- Empoleirado ----
        private void UpdatePerched(float dt)
        {
            m_landedTimer += dt;

            // Se for dia e ele for noturno (ou vice-versa), ignora a saída por tempo
            if (m_sleepDuringRest && IsRestingPeriod())
            {
                // While resting, the timer is held at zero, so the full landDuration counts only
                // after the rest ends.
                m_landedTimer = 0f;
                return;
            }

            if (m_landedTimer >= m_landDuration)
                Takeoff();
        }

        private void Takeoff()
        {
            if (m_currentPerch != null)
            {
                m_currentPerch.Release();
                m_currentPerch = null;
            }

            m_state       = BirdState.Flying;
            m_flyTimer    = 0f;
            m_flyDuration = Random.Range(m_flyDurationMin, m_flyDurationMax);

            if (m_anim != null)
            {
                m_anim.SetBool(s_isPerched, false);
                m_anim.SetTrigger("fly_takeoff");
                m_anim.SetBool(s_flying, true);
            }

            PickNewWaypoint();
        }

        // ---- Busca poleiro livre mais próximo em BirdPerchPoint.AllPerches ----
        private BirdPerchPoint FindNearestPerch()
        {
            // This returns the nearest free perch within m_perchSearchRange, or null if there is
            // none.
            BirdPerchPoint nearest = null;
            float          minDist = float.MaxValue;

            foreach (var node in BirdPerchPoint.AllPerches)
            {
                if (node == null) continue;
                if (node.IsOccupied) continue;

                float d = Vector3.Distance(transform.position, node.transform.position);
                if (d <= m_perchSearchRange && d < minDist)
                {
                    minDist = d;
                    nearest = node;
                }
            }
            return nearest;
        }

        // ============================================================
        // PROXIMIDADE DO JOGADOR (GetClosestPlayer — rápido, sem loop manual)
        // ============================================================
        private bool PlayerNearby()
        {
            Player closest = Player.GetClosestPlayer(transform.position, m_fleeDistance);
            if (closest == null) return false;

            // Ignora player em ghost mode
            if (closest.InGhostMode()) return false;

            return true;
        }

        // ============================================================
        // LOGICA DE DIA OU NOITE
        // ============================================================
        private bool IsRestingPeriod()
        {
            bool isNight = EnvMan.IsNight();
            // Nocturnal birds rest by day, and the others rest by night.
            return m_isNocturnal ? !isNight : isNight;
        }

        // ============================================================
        // SISTEMA DE SONS (IDLE)
        // ============================================================
        private void UpdateSounds(float dt)
        {
            // Se não tem efeitos, ignora
            if (m_randomSounds == null || m_randomSounds.m_effectPrefabs.Length == 0) return;

            // Without sound prefabs, the timer never advances.
            m_soundTimer += dt;

            // O pássaro sempre cumpre o intervalo
            if (m_soundTimer >= m_currentSoundInterval)
            {
                // The interval is used up even when the bird stays silent or is resting.
                m_soundTimer = 0f;
                // Atualiza pra próxima randomização
                m_currentSoundInterval = Random.Range(m_soundIntervalMin, m_soundIntervalMax);

                // Verifica se a ave tá descansando e configurada para não chiar nesse horário
                if (m_quietDuringRest && IsRestingPeriod())
                    return;

                // Chance de piar neste intervalo
                if (Random.value <= m_soundChance)
                {
                    // Som criado na posição da ave, sem pai
                    m_randomSounds.Create(transform.position, Quaternion.identity, null);
                }
            }
        }
    }
}

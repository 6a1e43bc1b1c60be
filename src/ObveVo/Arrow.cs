using UnityEngine;

namespace ObveVo
{
    // A shot arrow (REItemRenderer.CreateShootingItem): it leaves the bow, flies where its shooter looks, as far
    // as the shooter's weapon reaches, and tells the shooter's JBPlayerLogic what it touched. What it touches lies on
    // the shooter's line of sight (the bow's arrow is drawn off to the side of it). A mirror arrow, or one shot by
    // another client's player, only flies.
    public class Arrow : MonoBehaviour
    {
        public bool isMirror;
        public float speed = 40f;

        private Transform shooterRoot;
        private JBPlayerLogic shooter;
        private Vector3 direction;
        private Vector3 origin;
        private float range = 30f;
        private float flown;

        void Start()
        {
            shooterRoot = transform.root;
            Transform aim = shooterRoot.FindChild("MainCamera");
            direction = (aim != null ? aim : shooterRoot).forward;
            origin = (aim != null ? aim : transform).position;
            RENetworkCharacter character = shooterRoot.GetComponent<RENetworkCharacter>();
            if (character != null)
            {
                if (character.playerAttributes.distance > 0)
                {
                    range = character.playerAttributes.distance;
                }
                if (!isMirror && character.photonView.isMine)
                {
                    shooter = character.playerLogic;
                }
            }
            transform.parent = null;
        }

        void Update()
        {
            float step = speed * Time.deltaTime;
            RaycastHit hit;
            if (Physics.Raycast(origin + direction * flown, direction, out hit, step) && hit.collider.transform.root != shooterRoot)
            {
                if (shooter != null)
                {
                    shooter.ArrowTouchEvent(hit.collider.gameObject);
                }
                Destroy(gameObject);
                return;
            }
            transform.position += direction * step;
            flown += step;
            if (flown >= range)
            {
                Destroy(gameObject);
            }
        }
    }
}

/*
 * Spawns a card packet from the "Packet" resource prefab. Init gathers its PacketCardBehaviour
 * children and subscribes to each card's AnimEnded. PlayOpenPacket gives every card its index and
 * a back material picked by rarity, moves each card out of BOXED, and plays the packet's open
 * clip. Card callbacks re-enable colliders and count cards that report being gone; when the count
 * equals the card count, OpenFinished is raised. The other methods rely on packetCards, which only
 * Init fills, and Init is called only by InstantiatePacket.
 */
using System.Collections.Generic;
using UnityEngine;


public class PacketBehaviour : MonoBehaviour
{

    public event System.Action OpenFinished;

    #region INSPECTOR VARIABLES
    [SerializeField]
    private Renderer packetRenderer;
    [SerializeField]
    private ParticleSystem packetEffects;
    [SerializeField]
    private Animator packetAnimator;
    [SerializeField]
    private AnimationClip openPacket;
    /// <summary>
    /// Indexed by a card's rarity cast to int, so it needs an entry for every rarity value in use.
    /// </summary>
    [SerializeField]
    private Material[] cardBackMaterials;
    #endregion

    #region MEMBERS
    private PacketCardBehaviour[] packetCards;
    /// <summary>
    /// Stays -1 until a caller sets CarouselPosition; nothing else in this class reads it.
    /// </summary>
    private int carouselPosition = -1;
    #endregion

    #region PROPERTIES
    public Packet PacketInfo
    {
        get;
        private set;
    }

    public int CarouselPosition
    {
        get
        {
            return carouselPosition;
        }
        set
        {
            carouselPosition = value;
        }
    }
    #endregion

    #region MONOBEHAVIOURS
    void OnDestroy()
    {
        // Removes the handlers that Init attached to each card.
        for (int i = 0; i < packetCards.Length; i++)
        {
            packetCards[i].AnimEnded -= OnAnimEnded;
        }
    }
    #endregion

    #region PUBLIC_METHODS
    public static PacketBehaviour InstantiatePacket(Packet packet, Vector3 pos, Vector3 rotation, Transform parent)
    {
        GameObject packetPrefab = Resources.Load<GameObject>("Packet");
        Transform packetHome = Instantiate(packetPrefab).transform;
        packetHome.SetParent(parent);
        // SetParent keeps the world transform, so scale, position and rotation are set again in
        // the parent's local space.
        packetHome.localScale = Vector3.one;
        packetHome.localPosition = pos;
        packetHome.localEulerAngles = rotation;

        // The component is taken from the prefab root, so the root must carry PacketBehaviour.
        PacketBehaviour newPacket = packetHome.GetComponent<PacketBehaviour>();
        newPacket.Init(packet);

        return newPacket;
    }

    public void SetPacketMaterial(Material material)
    {
        packetRenderer.material = material;
    }

    public void Select()
    {
        packetEffects.Play();
    }

    public void UnSelect()
    {
        packetEffects.Stop();
    }

    public void PlayOpenPacket(List<AbstractCard> cardList)
    {
        int rarity;
        Material material;
        // Cards are matched to cardList by position, so the list needs at least packetCards.Length
        // items. Anything that is not exactly an EquipmentCard is read as a PlayerCard.
        for (int i = 0; i < packetCards.Length; i++)
        {
            if (cardList[i] != null && cardList[i].GetType() == typeof(EquipmentCard))
            {
                // For example, a rarity whose enum value is 2 selects cardBackMaterials[2].
                rarity = (int)((EquipmentCard)cardList[i]).Rarity;
                material = cardBackMaterials[rarity];
            }
            else
            {
                rarity = (int)((PlayerCard)cardList[i]).Rarity;
                material = cardBackMaterials[rarity];
            }

            packetCards[i].Index = i;
            packetCards[i].BackMaterial = material;
            // From the initial BOXED state, this plays the card's open clip and moves it to
            // HIDDEN.
            packetCards[i].NextState();
        }


        packetAnimator.Play(openPacket.name);
        AudioManager.Instance.PlayHideEnvelope();
    }

    public void ActivateCardColliders(bool active, PacketCardBehaviour but = null)
    {
        for (int i = 0; i < packetCards.Length; i++)
        {
            // With but null, every card's collider is switched; otherwise only the matching card's
            // collider is.
            if (but == null || (but != null && but == packetCards[i]))
            {
                packetCards[i].ActiveCardCollider(active);
            }
        }
    }
    #endregion

    #region PRIVATE_METHODS
    void Init(Packet packet)
    {
        PacketInfo = packet;

        packetCards = GetComponentsInChildren<PacketCardBehaviour>();
        for (int i = 0; i < packetCards.Length; i++)
        {
            packetCards[i].AnimEnded += OnAnimEnded;
        }
    }

    /// <summary>
    /// Counts callbacks that report isGone. It is never reset and is compared with
    /// packetCards.Length.
    /// </summary>
    int goneCards;
    private void OnAnimEnded(PacketCardBehaviour card, bool isGone)
    {
        // A card passes itself only while UNCOVERED, which re-enables just its own collider. Other
        // callbacks pass null, which re-enables every card's collider.
        ActivateCardColliders(true, card);
        if (isGone)
        {
            goneCards++;
            if(goneCards == packetCards.Length)
            {
                if(OpenFinished != null)
                {
                    OpenFinished();
                }
            }
            
        }
    }
    #endregion
}

/*
 * Asset that builds randomized guests from a NakedGuest prefab. Produce instantiates the prefab,
 * names it with a global running counter, deactivates it, then gives its suit material a random
 * texture and tint. If a "Head" transform is found, it rolls hair, hat and facial hair on the head
 * independently. One lazily created Random is reused across calls, and _head and _hairMaterial are
 * reset per call so the facial-hair step can reuse that guest's hair material. The guest is
 * returned inactive.
 */
using System;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Random = System.Random;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    [CreateAssetMenu]
    public class GuestFactory : ScriptableObject
    {
        /// <summary>
        /// Static, so it is shared by every factory asset. Nothing shown resets it, and each
        /// successful Produce post-increments it, so names go Guest[0], Guest[1] and so on.
        /// </summary>
        public static int GuestCounter;

        public Vector3 hairOffset = new Vector3(0, 0.02f, 0);
        public Vector3 faceOffset = new Vector3(0, 0.05f, 0);
        public Vector3 hatOffset = new Vector3(0, 0.05f, 0);
        public Vector3 facialHairOffset = new Vector3(0, 0.05f, 0);
        /// <summary>
        /// Alias of System.Random, not UnityEngine.Random. Next(n) returns 0 to n-1, which is used
        /// directly as a list index.
        /// </summary>
        private Random _random;
        private Color _hairColor;
        private Material _hairMaterial;
        private Color _hatColor;
        private Material _hatMaterial;
        private Transform _head;
        private Material _suitMaterial;

        public GameObject NakedGuest;

        [Header("Meshes")] public List<GameObject> Haircuts;
        public List<GameObject> Facialhair;
        public List<GameObject> Faces;
        public List<GameObject> Hats;

        [Header("Colors")] public List<Color> HairColors;
        public List<Color> SuitColors;
        public List<Color> HatColors;

        [Header("Textures")] public List<Texture> SuitTextures;

        public GameObject Produce()
        {
            GameObject guest = Instantiate(NakedGuest);
            if (guest == null)
            {
                return null;
            }
            guest.name = string.Format("Guest[{0}]", GuestCounter++);
            // The guest stays hidden until some other code activates it.
            guest.SetActive(false);
            _random = _random ?? new Random();
            // Reset so facial hair never copies a hair material left over from the previous guest.
            _hairMaterial = null;

            // Requires a child named "lifeguard_Mesh" whose Renderer has at least three materials,
            // with the third being the suit. Renderer.materials returns per-renderer instances, so
            // tinting affects only this guest.
            _suitMaterial = guest.transform.Find("lifeguard_Mesh").gameObject.GetComponent<Renderer>().materials[2];
            GiveSuitToGuest(_suitMaterial);

            _head = guest.transform.FindTransformWithNameInChildren("Head");

            if (_head != null)
            {
                DetermineHair();
                DetermineHat();
                DetermineFacialHair();
            }
            CheckGuestScript(guest);

            return guest;
        }

        private void GiveSuitToGuest(Material suitMaterial)
        {
            // With no textures the suit material is left untouched. Suit colors are only applied
            // when a texture was chosen.
            if (SuitTextures.Count == 0)
            {
                Log.Warn(Log.Regards.Development,
                    "There are no suit textures assigned in the GuestFactory. The guest will be naked.");
            }
            else if (SuitTextures.Count > 0)
            {
                Texture suitTextureToUse = SuitTextures[_random.Next(SuitTextures.Count)];
                suitMaterial.mainTexture = suitTextureToUse;

                if (SuitColors.Count > 0)
                {
                    suitMaterial.color = SuitColors[_random.Next(SuitColors.Count)];
                }
            }
        }

        private void DetermineHair()
        {
            // Next(500) yields 0 to 499, and 250 of those values are even, so this is exactly a
            // 50% roll. The hat and facial-hair rolls work the same way.
            if ((_random.Next(500) % 2) == 0) //50% Chance that hair gets added
            {
                if (Haircuts.Count > 0)
                {
                    
                    // Parented to the head with worldPositionStays false, so the offset assigned
                    // next is relative to the head, for example 0.02 above its origin.
                    GameObject haircut =
                        Instantiate(Haircuts[_random.Next(Haircuts.Count)], _head, false);

                    haircut.transform.localPosition = hairOffset;

                    if (haircut != null && HairColors.Count > 0)
                    {
                        // Kept in a field so DetermineFacialHair can give a beard the same tinted
                        // material.
                        _hairMaterial = haircut.GetComponent<Renderer>().materials[0];
                        _hairColor = HairColors[_random.Next(HairColors.Count)];
                        _hairMaterial.color = _hairColor;
                    }
                }
            }
        }

        private void DetermineHat()
        {
            if ((_random.Next(500) % 2) == 0) //50% Chance that Hat gets added
            {
                if (Hats.Count > 0)
                {
                    GameObject hat =
                        Instantiate(Hats[_random.Next(Hats.Count)], _head, false);

                    hat.transform.localPosition = hatOffset;
                    if (hat != null && HatColors.Count > 0)
                    {
                        _hatMaterial = hat.GetComponent<Renderer>().materials[0];
                        _hatColor = HatColors[_random.Next(HatColors.Count)];
                        _hatMaterial.color = _hatColor;
                    }
                }
            }
        }

        private void DetermineFacialHair()
        {
            if ((_random.Next(500) % 2) == 0) //50% Chance that facialHair gets added
            {
                if (Facialhair.Count > 0)
                {
                    GameObject facialhair =
                        Instantiate(Facialhair[_random.Next(Facialhair.Count)], _head, false);

                    facialhair.transform.localPosition = facialHairOffset;

                    // If no hair was tinted this call, the beard gets its own random hair color.
                    // If hair was tinted, it shares the hair's material instance so both match.
                    // With HairColors empty, neither branch tints.
                    if (facialhair != null && _hairMaterial == null && HairColors.Count > 0)
                    {
                        Material facialhairMaterial = facialhair.GetComponent<Renderer>().materials[0];
                        Color haircolor = HairColors[_random.Next(HairColors.Count)];
                        facialhairMaterial.color = haircolor;
                    }
                    else if (facialhair != null && _hairMaterial != null)
                    {
                        facialhair.GetComponent<Renderer>().material = _hairMaterial;
                    }
                }
            }
        }

        /// <summary>
        /// Only logs. The guest is still returned and used without a Guest component.
        /// </summary>
        private void CheckGuestScript(GameObject gameObject)
        {
            Guest guestClass = gameObject.GetComponent<Guest>();
            if (guestClass == null)
            {
                Log.Error(Log.Regards.Design, "Guest prefab is missing the Guest.cs Script!");
            }
        }
    }
}

/*
 * Builds the 3D board for one player's map and runs the animations that later play on it. Generate
 * places one field object per non-null map field in rows of seven and adds a banner beside the
 * first field of each region that is not yet full. It records the field components in Fields and
 * the banners in regionToBanner. The animation methods look things up in those collections, so
 * Generate must run before them. They schedule tweens with Run.After at growing delays and return
 * a promise that resolves after the last step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using TMPro;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using System;

public class MapGenerator : zfMonoBehaviourSingleton<MapGenerator>
{
    [SerializeField]
    MeshRenderer mapBorder;
    [SerializeField]
    Material[] playerColors;

    public List<FieldComponent> Fields;
    public Transform mapMarker;
    public Transform mapMarkerAnim;

    bool animMarker;
    Coroutine markerAnimation;

    /// <summary>
    /// Seconds within a repeating 15-second window of the wall clock. For example, at 37.250 s past
    /// the minute it gives 37 % 15 = 7 plus 0.25, so 7.25. It is handed to field setup, placement
    /// and idle calls, so fields created at different moments all read the same clock.
    /// </summary>
    float AnimationTimer { get { return (DateTime.Now.Second % 15 + DateTime.Now.Millisecond * 0.001f); } }

    public GameObject bannerPrefab;
    [SerializeField]
    Sprite[] regionBannerBg;
    [SerializeField]
    BannerToggle toggle;

    public List<GameObject> regionBanner;
    /// <summary>
    /// Holds a banner only for regions that were not yet full when Generate ran.
    /// </summary>
    Dictionary<int, GameObject> regionToBanner;

    /// <summary>
    /// Banner objects are destroyed but stay in regionBanner. ShowBanner skips them because
    /// destroyed Unity objects compare equal to null.
    /// </summary>
    public void Clear()
    {
        foreach (var f in Fields)
        {
            Destroy(f.gameObject);
        }
        foreach(var b in regionBanner)
        {
            Destroy(b);
        }
        Fields.Clear();
    }

    public void Generate(Player player, PlayerMap setMap = null)
    {
        var map = setMap == null ? player.Map : setMap;

        // The border colour is chosen by the player's index in the sorted guid list, so that list
        // must contain player.Id.
        mapBorder.material = playerColors[GameHolder.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(player.Id)];

        // The old board is cleared and the marker hidden before the null check, so a null map
        // leaves an empty board.
        Clear();
        HideMapMarker();
        if (map == null || map.Fields == null)
        {
            return;
        }

        regionToBanner = new Dictionary<int, GameObject>();

        int xShiftBack = 0;
        float zShiftForward = -15.75f;
        for (var i = 0; i < map.Fields.Length; i ++)
        {
            if (map.Fields[i] == null)
                continue;

            // Row is i / 7 and column is i % 7. Each row moves 3 units left and 5.25 forward,
            // giving a staggered grid. For i = 9 (row 1, column 2): x = -12 + 12 = 0 and z =
            // -15.75 + 5.25 = -10.5.
            xShiftBack = (-9 - (i / 7) * 3);
            zShiftForward = -15.75f + (i / 7) * 5.250f;

            GameObject field = Instantiate(Prefabholder.Instance.GetFieldObj(map.Fields[i].FieldColor)) as GameObject;
            field.transform.SetParent(this.transform);
            field.transform.localPosition = new Vector3(xShiftBack + (i % 7) * 6f, 0, zShiftForward);
            field.transform.localEulerAngles = Vector3.zero;

            var fieldComponent = field.GetComponent<FieldComponent>();
            fieldComponent.Setup(map.Fields[i], player, player == MainGameScreenManager.Instance.ActiveLocalPlayer, AnimationTimer);

            Fields.Add(fieldComponent);

            // A region that is already full adds no entry, so this check repeats for each of its
            // fields but never creates a banner.
            if (!regionToBanner.ContainsKey(map.Fields[i].RegionId))
            {
                var region = map.Regions[map.Fields[i].RegionId];
                if (region.NumberCompleted < region.RegionSize)
                {
                    GameObject item = Instantiate(bannerPrefab) as GameObject;
                    item.transform.SetParent(this.transform);
                    item.transform.localScale = Vector3.one;
                    item.transform.localEulerAngles = Vector3.right * 25;

                    // The banner sits 2.8 units further out on whichever side of centre the field
                    // lies, and 1.8 units back.
                    item.transform.localPosition = field.transform.localPosition + new Vector3((field.transform.localPosition.x < 0) ? -2.8f : 2.8f, 0, -1.8f);

                    // The banner prefab's second child gets a background chosen by field colour,
                    // and its third child shows the region's score value.
                    item.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = regionBannerBg[(int)map.Fields[i].FieldColor];
                    item.transform.GetChild(2).GetComponent<TextMeshPro>().text = GetRegionValue(region.RegionSize).ToString();

                    regionToBanner[region.Id] = item;
                    regionBanner.Add(item);
                }
            }
        }

        // A fresh board starts with no active fields, hidden banners and map selection blocked.
        ActivateFields(new List<int>(), -1);
        ShowBanner(false);
        InteractionScreenManager.Instance.BlockMapSelection();
    }

    /// <summary>
    /// Returns the triangular number 1 + 2 + … + regionSize. Size 4 gives 10, and zero or a
    /// negative size gives 0.
    /// </summary>
    int GetRegionValue(int regionSize)
    {
        int value = 0;

        for(int i = 0; i < regionSize; i ++)
        {
            value += i + 1;
        }

        return value;
    }

    /// <summary>
    /// Each field is told whether its id is in activeFields and whether it is the selected one. An
    /// empty list with -1 turns every field off.
    /// </summary>
    public void ActivateFields(List<int> activeFields, int selectedField)
    {
        for(int i = 0; i < Fields.Count; i ++)
        {
            Fields[i].Activate(activeFields.Contains(Fields[i].FieldId), selectedField == Fields[i].FieldId);
        }
    }

    /// <summary>
    /// Writes the tile into the stored model map (fieldId is used as an array index there), then
    /// animates the matching field on screen. If no shown field matches, a promise that has already
    /// resolved is returned, so chained Done callbacks still run.
    /// </summary>
    public Promises.Promise PlaceTile(int fieldId, Player player, int tileId)
    {
        if (PlayerInfoController.Instance.GetPlayer(player.Id) != null && PlayerInfoController.Instance.GetPlayer(player.Id).Map != null)
        {
            PlayerInfoController.Instance.GetPlayer(player.Id).Map.Fields[fieldId].TileId = tileId;
        }

        for (int i = 0; i < Fields.Count; i++)
        {
            if (Fields[i].FieldId == fieldId)
            {
                return Fields[i].PlaceTile(tileId, player, AnimationTimer);
            }
        }

        Promises.Deferred resolved = new Promises.Deferred();
        resolved.Resolve();
        return resolved.Promise();
    }

    /// <summary>
    /// regionId must have an entry in regionToBanner. With D as GUIMovementDuration, the banner
    /// pops to scale 1.3 over D/4 and settles back to 1. Each field of the region then hops 2.5–3.5
    /// units up and back, starting at D/4 and spaced D/count apart. With D = 1 and count = 4, the
    /// hops start at 0.25, 0.5, 0.75 and 1.0. The banner is removed at 1.25, the score step starts
    /// at 2.08, and ChangeScore may push the delay later through ref. The promise resolves D after
    /// that.
    /// </summary>
    public Promises.Promise CompleteRegion(int regionId, int count)
    {
        Promises.Deferred def = new Promises.Deferred();
        float delay = ParameterHolder.Instance.GUIMovementDuration * 0.25f;

        regionToBanner[regionId].SetActive(true);
        regionToBanner[regionId].transform.localScale = Vector3.zero;
        Go.to(regionToBanner[regionId].transform, ParameterHolder.Instance.GUIMovementDuration * 0.25f, new GoTweenConfig().scale(1.3f).setEaseType(GoEaseType.CubicInOut).onComplete(delegate (AbstractGoTween tween) {
            Go.to(regionToBanner[regionId].transform, ParameterHolder.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1).setEaseType(GoEaseType.CubicInOut));
        }));

        var timePerField = ParameterHolder.Instance.GUIMovementDuration / count;
        for (int i = 0; i < Fields.Count; i++)
        {
            if (Fields[i].field.RegionId == regionId)
            {
                var field = Fields[i];
                var start = field.transform.localPosition;

                Run.After(delay, () =>
                {
                    Go.to(field.transform, ParameterHolder.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig().localPosition(start + Vector3.up * (2.5f + UnityEngine.Random.value)).setEaseType(GoEaseType.CircOut).onComplete(delegate (AbstractGoTween a) {
                        Go.to(field.transform, ParameterHolder.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig().localPosition(start).setEaseType(GoEaseType.CircOut));
                    }));
                });

                delay += timePerField;
            }
        }

        Run.After(delay, () =>
        {
            regionToBanner[regionId].GetComponent<BannerBillboard>().RemoveBanner();
        });
        // Fixed gap between removing the banner and changing the score.
        delay += 0.83f;

        // The score added is the triangular value of count, so count should be the region's field
        // count.
        Player3DSpaceDataManager.Instance.ChangeScore(GetRegionValue(count), ref delay);

        delay += ParameterHolder.Instance.GUIMovementDuration;
        Run.After(delay, () =>
        {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Matches on the model field's Id and starts each matching field's animation D/2 after the
    /// previous one. It resolves 1.5 s after the last start. Three mines with D = 1 start at 0, 0.5
    /// and 1.0 and resolve at 3.0.
    /// </summary>
    public Promises.Promise ActivateMines(List<int> fieldIds)
    {
        Promises.Deferred def = new Promises.Deferred();

        float delay = 0;

        for (int i = 0; i < Fields.Count; i++)
        {
            if (fieldIds.Contains(Fields[i].field.Id))
            {
                var field = Fields[i];
                Run.After(delay, () =>
                {
                    field.AnimateModel();
                });
                delay += ParameterHolder.Instance.GUIMovementDuration * 0.5f;
            }
        }

        delay += 1.5f;
        Run.After(delay, () =>
        {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Only fields in the region that hold a tile (TileId not -1) whose tile has the given animal
    /// type are highlighted. Each returns to idle 1.8 s after its highlight, with highlights spaced
    /// D/2 apart.
    /// </summary>
    public Promises.Promise ScoreAnimals(int regionId, AnimalType type)
    {
        Promises.Deferred def = new Promises.Deferred();

        float delay = 0;

        var game = GameHolder.Instance.GetCurrentGameData().Data;

        for (int i = 0; i < Fields.Count; i++)
        {
            if (Fields[i].field.RegionId == regionId && Fields[i].field.TileId != -1)
            {
                var tile = game.AllTiles[Fields[i].field.TileId];
                var field = Fields[i];

                if (tile.AnimalType == type)
                {
                    Run.After(delay, () =>
                    {
                        field.HighlightAnimals();
                        Run.After(1.8f, () =>
                        {
                            field.Idle(AnimationTimer);
                        });
                    });

                    delay += ParameterHolder.Instance.GUIMovementDuration * 0.5f;
                }
            }
        }

        delay += 1.5f;       
        Run.After(delay, () =>
        {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// The marker's animated part is reset to zero height before the animation restarts. If no
    /// shown field has fieldId, nothing happens.
    /// </summary>
    public void ShowMapmarker(int fieldId)
    {
        for (int i = 0; i < Fields.Count; i++)
        {
            if (Fields[i].FieldId == fieldId)
            {
                mapMarker.localPosition = Fields[i].transform.localPosition;
                mapMarkerAnim.localScale = new Vector3(1, 0, 1);
                ActivateMarker();
                break;
            }
        }
    }

    public void ActivateMarker()
    {
        mapMarker.gameObject.SetActive(true);
        // The earlier animation stops, so it cannot hide the marker that is shown again.
        if (markerAnimation != null)
            StopCoroutine(markerAnimation);
        markerAnimation = StartCoroutine(AnimateMarker());
    }

    /// <summary>
    /// While the animation runs, clearing the flag lets the coroutine shrink the marker and hide it
    /// itself. Otherwise the marker is hidden at once.
    /// </summary>
    public void HideMapMarker()
    {
        if (!animMarker)
        {
            mapMarker.gameObject.SetActive(false);
        }
        else
        {
            animMarker = false;
        }
    }

    /// <summary>
    /// Runs three phases. It grows for about one second, pulses until animMarker is cleared, then
    /// shrinks and deactivates the marker. The pulse starts at timer 0.5, which gives height 2 and
    /// position -0.1, exactly where the grow phase ended, so there is no jump. Vector3.Lerp clamps
    /// t, so overshoot past 0 or 1 only holds the end pose for one frame before the direction
    /// flips.
    /// </summary>
    IEnumerator AnimateMarker()
    {
        animMarker = true;
        float timer = 0;

        while (timer < 1f)
        {
            timer += Time.deltaTime;
            mapMarkerAnim.localScale = Vector3.Lerp(new Vector3(1, 0, 1), new Vector3(1, 2f, 1), timer);
            mapMarkerAnim.localPosition = Vector3.Lerp(Vector3.up * 0.7f, Vector3.up * -0.1f, timer);
            yield return 0;
        }

        int dir = 1;
        timer = .5f;
        while (animMarker)
        {
            timer += Time.deltaTime * dir;
            mapMarkerAnim.localScale = Vector3.Lerp(Vector3.one, new Vector3(1, 3, 1), timer);
            mapMarkerAnim.localPosition = Vector3.Lerp(Vector3.up * 0.3f, Vector3.up * -0.5f, timer);
            yield return 0;
            if ((dir == 1 && timer > 1) || (dir == -1 && timer < 0))
            {
                dir *= -1;
            }
        }

        // Shrinks from wherever the pulse stopped, so the exit takes at most about one second.
        dir = -1;
        while (timer > 0f)
        {
            timer += Time.deltaTime * dir;
            mapMarkerAnim.localScale = Vector3.Lerp(new Vector3(1, 0, 1), new Vector3(1, 3, 1), timer);
            mapMarkerAnim.localPosition = Vector3.Lerp(Vector3.up * 0.7f, Vector3.up * -0.5f, timer);
            yield return 0;
        }

        mapMarker.gameObject.SetActive(false);
    }

    /// <summary>
    /// Also sets the toggle to match, so the toggle state and banner visibility stay in step.
    /// </summary>
    public void ShowBanner(bool show)
    {
        foreach(var b in regionBanner)
        {
            if (b != null)
            {
                b.SetActive(show);
            }
        }
        toggle.Setup(show);
    }

    public void PulseBannerInfo()
    {
        TutorialManager.Instance.Pulse(new List<Transform>() { toggle.transform }, 10.5f, 13);
    }
}

/*
 * Creates the flying resource tokens: picks the prefab and target icon by resource type, splits an
 * amount into element-sized portions and scatters the elements inside a spawn origin rect. Both
 * static methods reach prefabs and icons through the singleton Instance, so a ResourcesSpawner has
 * to exist in the scene. Each element is first laid out under the spawn origin, then moved under
 * the canvas one frame later.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Effects
{
  public class ResourcesSpawner : MonoSingleton<ResourcesSpawner>
  {
    [SerializeField] private RectTransform _goldIconRectTransform;
    [SerializeField] private RectTransform _crownsIconRectTransform;
    [SerializeField] private RectTransform _starsIconRectTransform;
    [SerializeField] private RectTransform _canvasTransform;
    [SerializeField] private ResourceElement _coinPrefab;
    [SerializeField] private ResourceElement _crownPrefab;
    [SerializeField] private ResourceElement _starPrefab;

    /// <summary>
    /// Instantiates the prefab for the type and points it at that type's currency icon; logs and
    /// returns null for a type it does not handle.
    /// </summary>
    private static ResourceElement GetResourceElement(ResourceType resourceType, int resourceCount)
    {
      ResourceElement element = null;

      switch (resourceType)
      {
        case ResourceType.Coins:
          element = Instantiate(Instance._coinPrefab);
          element.Initialize(resourceType, Instance._goldIconRectTransform, resourceCount);
          break;
        case ResourceType.Crowns:
          element = Instantiate(Instance._crownPrefab);
          element.Initialize(resourceType, Instance._crownsIconRectTransform, resourceCount);
          break;
        case ResourceType.Stars:
          element = Instantiate(Instance._starPrefab);
          element.Initialize(resourceType, Instance._starsIconRectTransform, resourceCount);
          break;
        default:
          Debug.LogError("Undefined ResourceType: " + resourceType);
          return null;
      }
      // Reparenting waits a frame, so the caller can first place the element in the spawn origin's
      // local space; SetParent with one argument keeps world position, so the element stays where
      // it spawned but then lives under the canvas.
      CoroutinesHolder.NextFrame(() => element.transform.SetParent(Instance._canvasTransform));
      return element;
    }

    public static List<ResourceElement> SpawnResourceElements(ResourceType resourceType, int resourceAmount, int resourcePerElement, RectTransform spawnOrigin)
    {
      // resourcePerElement must be non-zero. An amount below it makes one element of the whole
      // amount.
      if (resourceAmount > 0 && resourceAmount < resourcePerElement)
      {
        resourcePerElement = resourceAmount;
      }
      // The remainder goes to the last element so the total matches: 25 with 10 per element gives
      // 2 elements carrying 10 and 15; 3 with 10 per element gives one element of 3; an amount of
      // 0 gives no elements.
      var elementsCount = resourceAmount / resourcePerElement;
      var excess = resourceAmount % resourcePerElement;
      var elements = new List<ResourceElement>();
      for (var i = 0; i < elementsCount; i++)
      {
        var element = GetResourceElement(resourceType, resourcePerElement + (i == elementsCount - 1 ? excess : 0));
        elements.Add(element);
        // Passing false keeps the local layout rather than the world position, so the scale reset
        // and the random anchored position inside the origin's width and height are relative to
        // the spawn origin.
        element.transform.SetParent(spawnOrigin, false);
        element.transform.localScale = Vector3.one;
        element.RectTransform.anchoredPosition = new Vector2(UnityEngine.Random.Range(0f, spawnOrigin.rect.width),
          UnityEngine.Random.Range(0f, spawnOrigin.rect.height));
      }
      return elements;
    }
  }
}

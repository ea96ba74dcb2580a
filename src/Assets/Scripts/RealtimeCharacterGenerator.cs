using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Renders a youtuber live for the popups that show him whole (the rival, the old me): a character dressed with
/// his avatar stands in a studio out of sight, with a camera that renders him into a texture. Each render has an
/// id; its character can play an animation, and releasing the id removes it.
/// </summary>
public class RealtimeCharacterGenerator : SingletonBehaviour<RealtimeCharacterGenerator>
{
    public delegate void OnComplete(RenderTexture rt, int id);

    public enum eAnimTrigger
    {
        Idle,
        Gameover,
        Happy,
        Angry
    }

    //the character to dress; a blank character when unset
    public GameObject characterPrefab;

    public int textureWidth = 512;
    public int textureHeight = 512;

    //where the studios stand, out of the house
    public Vector3 studioPosition = new Vector3(0f, -500f, 0f);

    class Render
    {
        public GameObject studio;
        public GameObject character;
        public Camera camera;
        public RenderTexture texture;
    }

    Dictionary<int, Render> renders = new Dictionary<int, Render>();
    int nextId = 1;

    public void GetRT(YoutuberController controller, OnComplete callback)
    {
        int id = nextId++;
        Render render = new Render();

        render.studio = new GameObject("studio_" + id);
        render.studio.transform.SetParent(transform, false);
        render.studio.transform.position = studioPosition + Vector3.right * (id * 10f);

        render.character = characterPrefab != null ? Instantiate(characterPrefab) : new GameObject();
        render.character.name = controller != null ? "render_" + controller.name : "render_" + id;
        render.character.transform.SetParent(render.studio.transform, false);
        render.character.transform.localPosition = Vector3.zero;
        PlayerCustomizer customizer = render.character.GetComponent<PlayerCustomizer>();
        if (customizer == null)
        {
            customizer = render.character.AddComponent<PlayerCustomizer>();
        }
        if (controller != null)
        {
            customizer.Customize(controller.avatar, null, true);
        }

        render.texture = new RenderTexture(textureWidth, textureHeight, 24);
        render.texture.name = render.character.name;
        GameObject cameraObject = new GameObject("camera");
        cameraObject.transform.SetParent(render.studio.transform, false);
        cameraObject.transform.localPosition = new Vector3(0f, 1f, 3f);
        cameraObject.transform.LookAt(render.character.transform.position + Vector3.up);
        render.camera = cameraObject.AddComponent<Camera>();
        render.camera.targetTexture = render.texture;

        renders.Add(id, render);
        SetTrigger(eAnimTrigger.Idle, id);

        if (callback != null)
        {
            callback(render.texture, id);
        }
    }

    public void SetTrigger(eAnimTrigger trigger, int id)
    {
        Render render;
        if (!renders.TryGetValue(id, out render) || render.character == null)
        {
            return;
        }
        foreach (Animator animator in render.character.GetComponentsInChildren<Animator>(true))
        {
            animator.SetTrigger(trigger.ToString().ToLower());
        }
    }

    public void Release(int id)
    {
        Render render;
        if (!renders.TryGetValue(id, out render))
        {
            return;
        }
        renders.Remove(id);
        if (render.camera != null)
        {
            render.camera.targetTexture = null;
        }
        if (render.texture != null)
        {
            render.texture.Release();
        }
        if (render.studio != null)
        {
            Destroy(render.studio);
        }
    }
}

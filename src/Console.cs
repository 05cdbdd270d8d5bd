/*
 * In-game log overlay kept as a single instance across scene loads. Print adds a numbered copy of
 * the template text under the container, but only while the instance exists and its object is
 * active. The list keeps at most 64 lines by destroying the oldest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Console : MonoBehaviour
{
    private static Console _instance;
    public static Console Instance { get { return _instance; } }

    public Transform messageContainer;
    List<Text> messageList;
    public Text messageObject;

    int counter = 0;
    void Awake()
    {
        // A second Console destroys itself so the first remains the only instance.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;

        messageObject.gameObject.SetActive(false);

        messageList = new List<Text>();
        DontDestroyOnLoad(gameObject);

    }

    void AddMessage(string message)
    {
        var msg = Instantiate(messageObject, messageContainer);
        // The counter keeps growing after old lines are removed, so numbers stay unique: the 65th
        // message is "[64] ...", while "[0]" has already been destroyed.
        msg.text = "[" + counter + "] " + message;
        msg.gameObject.SetActive(true);

        messageList.Add(msg);
        if (messageList.Count > 64)
        {
            Destroy(messageList[0].gameObject);
            messageList.RemoveAt(0);
        }

        counter++;
    }

    public static void Print(string message)
    {
        if (Instance != null && Instance.gameObject.activeSelf)
            Instance.AddMessage(message);
    }
}

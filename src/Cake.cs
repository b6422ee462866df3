/*
 * Serializable cake record: a name, a sort number and an ordered list of layer sprites, with
 * helpers to append or remove a layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Cake
{
    public string Name = string.Empty;
    public bool showDetail = true;
    public int Number;
    public List<Sprite> Layers;
    
    public Cake() {
        this.Name = string.Empty;
        this.Number = 0;
        this.Layers = new List<Sprite>();
        this.showDetail = true;
    }
    
    public void AddNewLayer() { this.Layers.Add(new Sprite()); }
    public void RemoveLayer(Sprite _layer)
    {
        this.Layers.Remove(_layer);
    }
}

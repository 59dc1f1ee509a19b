/*
 * Holds a model instance for a scene object. The constructor stores what model.instance() returns,
 * and ParseFromXMLNode copies the parsed transform onto it and can tint pass 0 of its mesh
 * material. Delete releases the model before the base cleanup.
 */
using System;
using _root;
using Object = _root.Object;
using engine.core;
using engine.graphics;
using engine.graphics.material;
using engine.graphics.shader;
using engine.graphics.resources;
using engine.math;
namespace game.graphics
{
public class RxModelInstance : RxInstanceTransform
{
	// Properties
	protected RxModel m_model;
	
	//----------------------------------------------------
	//  constructor
	//----------------------------------------------------
	public RxModelInstance(RxModel model)
	{
		m_model = model != null ? model.instance() : null;
	}

	// Delete
	public override void Delete() 
	{
		if (m_model != null)
		{
			m_model.Delete();
			m_model = null;
		}
		base.Delete();
	}

	// Getters
	public virtual RxModel GetModel() { return m_model; }

	// Input/output
	public override void ParseFromXMLNode(RxXMLNode node) 
	{
		// Without a model and mesh, even the base transform is not parsed.
		if (m_model == null || m_model.mesh == null) return;
		base.ParseFromXMLNode(node);
		m_model.transform = m_matrix;
		// add parameters
		dynamic attributes = node.GetAttributes();
		string color = attributes["color"];
		// An empty attribute leaves the material colour unchanged.
		if (color != "")
		{
			RxVector4 col = new RxVector4(0.0, 0.0, 0.0, 0.0);
			col.CopyFromString(color);
			RxMaterial material = m_model.mesh.material;
			RxMaterialPass pass = material.GetPass(0);
			pass.SetColor(col);
		}
	}
}
}
